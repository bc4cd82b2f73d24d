/*
 * An exception type that Load and Save throw when no file name has been set.
 */
namespace CysaVo.Configuration {
	using System;
	using System.Runtime.Serialization;

	[Serializable]
	public class MissingPropertyException : Exception {

		public MissingPropertyException()
			: base() {
		}

		public MissingPropertyException(string message)
			: base(message) {
		}

		public MissingPropertyException(string message, Exception inner)
			: base(message, inner) {
		}

		/// <summary>
		/// Rebuilds the exception from serialized data, as its Serializable attribute requires.
		/// </summary>
		protected MissingPropertyException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}
	}
}
