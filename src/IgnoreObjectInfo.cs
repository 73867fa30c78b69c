/*
 * Plain non-component holder for one Transform reference, with no behaviour of its own.
 */
using UnityEngine;

public class IgnoreObjectInfo 
{
	public Transform TF;
}
