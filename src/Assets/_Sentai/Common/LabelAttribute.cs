/*
 * Gives enum members a display label and converts between members and labels by reflection.
 */
using System;
using System.Reflection;

namespace Sentai
{

    [AttributeUsage(AttributeTargets.Field,
        AllowMultiple = false, Inherited = false)]
    public class LabelAttribute : Attribute
    {
        public string label;

        public LabelAttribute(string label)
        {
            this.label = label;
        }

		/// <summary>
		/// Labelled members match on their label and unlabelled members on their name. The result
		/// is default(T) when nothing matches, and InvalidOperationException is thrown when T is
		/// not an enum.
		/// </summary>
		public static T GetEnum<T>(string description)
		{
			Type type = typeof(T);
			if(type.IsEnum == false) throw new InvalidOperationException();

			foreach(FieldInfo field in type.GetFields()) {
				LabelAttribute attribute = Attribute.GetCustomAttribute(field,
					typeof(LabelAttribute)) as LabelAttribute;
				if(attribute != null) {
					if(attribute.label == description)
						return (T)field.GetValue(null);
				}
				else {
					if(field.Name == description)
						return (T)field.GetValue(null);
				}
			}

			return default(T);
		}
			
		public static string GetLabel( Enum value )
		{
			Type type = value.GetType();
			string name = Enum.GetName( type, value );
			// The member must carry a LabelAttribute, because the first entry is read without a
			// length check.
			LabelAttribute[] attributes = (LabelAttribute[])type.GetField(name)
				.GetCustomAttributes(typeof(LabelAttribute), false);
			return attributes[0].label;
		}
    }

}
