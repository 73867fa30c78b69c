/*
 * Subclass that adds nothing and reuses GetInWithSpawner's behaviour under its own type.
 */
using UnityEngine;

namespace PrilaVan 
{
	public class GetInWithSpawnerFast : GetInWithSpawner	
	{
		
	}
}
