// Stand-in for UnityEngine's MissingReferenceException: what the engine throws when a script reads through an object already destroyed.
using System;

namespace UnityEngine
{
	public class MissingReferenceException : SystemException
	{
		public MissingReferenceException(string message) : base(message) { }
	}
}
