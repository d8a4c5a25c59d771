// Stand-in for Unity's UnityEngine.UnityException.
using System;

namespace UnityEngine
{
	public sealed class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
