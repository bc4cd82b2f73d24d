/*
 * Maps setting names to their string values, matching names case-insensitively by the current
 * culture.
 */
namespace CysaVo.Configuration {
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[Serializable]
	public class ValueDictionary : Dictionary<string, string> {

		protected ValueDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}

		public ValueDictionary()
			: base(StringComparer.CurrentCultureIgnoreCase) {
		}
	}
}
