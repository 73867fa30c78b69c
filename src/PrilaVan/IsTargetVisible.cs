/*
 * Reports changes in the visibility of this object's renderer through OnVisible, which starts as
 * an empty delegate so it can be invoked with no subscribers.
 */
using UnityEngine;
using System;

namespace PrilaVan
{
	public class IsTargetVisible : MonoBehaviour
	{
		public Action<bool> OnVisible = delegate
		{
		};

		private void OnBecameInvisible()
		{
			OnVisible(false);
		}

		private void OnBecameVisible()
		{
			UnityEngine.Debug.LogError("fgjhfghfgh");
			OnVisible(true);
		}
	}
}
