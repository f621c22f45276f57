/*
 * Helpers that turn enum values into display text and objects into XML text and back.
 */
namespace PELDEBEX.Utils.Common {
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Reflection;
	using System.Xml.Serialization;

	public static class EnumExtensions {
		/// <summary>
		/// The text of the value's [Description], or its name where it has none.
		/// </summary>
		public static String GetDescription(this Enum value) {
			// GetField finds nothing when ToString yields no single member name, such as an
			// undeclared number, and then that text is returned.
			FieldInfo field = value.GetType().GetField(value.ToString());
			DescriptionAttribute description = field == null ? null : field.GetCustomAttribute<DescriptionAttribute>();
			return description != null ? description.Description : value.ToString();
		}
	}

	public static class XmlDataClass {
		public static String ToXml(Object o) {
			using (StringWriter writer = new StringWriter()) {
				// Serializes by the runtime type, so FromXml needs that type to read it back.
				new XmlSerializer(o.GetType()).Serialize(writer, o);
				return writer.ToString();
			}
		}

		public static Object FromXml(Type type, String xml) {
			using (StringReader reader = new StringReader(xml)) {
				return new XmlSerializer(type).Deserialize(reader);
			}
		}
	}
}
