/*
 * Adds an Invoke overload to MonoBehaviour that calls a method by name with one argument after a
 * delay, by starting a coroutine that waits and then uses SendMessage.
 */
using System.Collections;
using UnityEngine;

namespace UnityEngine
{
	public static class ExtensionMethods
	{
		public static void Invoke(this MonoBehaviour behaviour, string method, object options, float delay)
		{
			behaviour.StartCoroutine(_invoke(behaviour, method, delay, options));
		}

		private static IEnumerator _invoke(this MonoBehaviour behaviour, string method, float delay, object options)
		{
			if (delay > 0) {
				yield return new WaitForSeconds(delay);
			}

			behaviour.SendMessage(method, options);
			yield return null;
		}
	}
}
