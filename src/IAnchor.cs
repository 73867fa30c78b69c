/*
 * Contract for objects exposing Transform anchor points looked up by integer index.
 */
using UnityEngine;

public interface IAnchor
{
	Transform GetAnchor(int index);
}
