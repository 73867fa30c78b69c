/*
 * Contact trigger that raises Enter with no arguments and is switched on or off by Active.
 */
using System;

public interface IContactEnter
{
    event Action Enter;
    void Active(bool state);
}
