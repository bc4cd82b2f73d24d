/*
 * An exception type that Load throws when a section header is unfinished or blank.
 */
namespace CysaVo.Configuration {
	using System;
	using System.Runtime.Serialization;

	[Serializable]
	public class FileSyntaxException : Exception {

		public FileSyntaxException()
			: base() {
		}

		public FileSyntaxException(string message)
			: base(message) {
		}

		public FileSyntaxException(string message, Exception inner)
			: base(message, inner) {
		}

		/// <summary>
		/// Rebuilds the exception from serialized data, as its Serializable attribute requires.
		/// </summary>
		protected FileSyntaxException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}
	}
}
