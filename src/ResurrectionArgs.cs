/*
 * Event data type marking a resurrection; it carries no fields.
 */
using System;
public class ResurrectionArgs : EventArgs
{
}
