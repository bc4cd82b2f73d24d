/*
 * Maps section names to their value dictionaries, matching names case-insensitively by the current
 * culture.
 */
namespace CysaVo.Configuration {
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[Serializable]
	public class SectionDictionary : Dictionary<string, ValueDictionary> {

		protected SectionDictionary(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}

		public SectionDictionary()
			: base(StringComparer.CurrentCultureIgnoreCase) {
		}
	}
}
