/*
 * Contract for objects released later through Release, reporting a Type from GetReleaseType's ref
 * object.
 */
using System;

public interface IDeferredReleaseObjects
{
	void Release();

	Type GetReleaseType(ref object obj);
}
