/*
 * Tags enum members with a RequestMethod, which GetMethod reads back by reflection.
 */
using System;
using System.Reflection;

namespace Sentai
{

	[AttributeUsage(AttributeTargets.Field,
		AllowMultiple = false, Inherited = false)]
	public class RequestMethodAttribute : Attribute
	{
		RequestMethod method;

		public RequestMethodAttribute(RequestMethod method)
		{
			this.method = method;
		}

		public static RequestMethod GetMethod( Enum value )
		{
			Type type = value.GetType();
			string name = Enum.GetName( type, value );
			RequestMethodAttribute[] attributes = (RequestMethodAttribute[])type.GetField(name)
				.GetCustomAttributes(typeof(RequestMethodAttribute), false);
			// The member must carry this attribute, otherwise there is no entry at index 0.
			return attributes[0].method;
		}
	}

}
