/*
 * A repeatable, non-inherited class attribute that declares a named form parameter with its type,
 * direction and description. The two-argument constructor sets the type to string and the
 * description to empty.
 */
using System;
namespace Brironix.UISigma.Layout
{
	[AttributeUsage(AttributeTargets.Class, Inherited=false,AllowMultiple=true)]
	public class FormParameterAttribute:Attribute
	{
		private Type type;
		private Direction direction;
		private string name;
		private string description;

		public FormParameterAttribute(string name, Type type, Direction direction, string description)
		{
			this.name=name;
			this.type=type;
			this.direction=direction;
			this.description=description;
		}

		public FormParameterAttribute(string name, Direction direction)
		{
			this.name=name;
			this.type=typeof(string);
			this.direction=direction;
			this.description=string.Empty;
		}

		/// <summary>
		/// Returns the stored Type object, not a string.
		/// </summary>
		public Type TypeName
		{
			get{return this.type;}
		}

		public Direction Direction
		{
			get{return this.direction;}
		}

		public string Name
		{
			get{return this.name;}
		}

		public string Description
		{
			get{return this.description;}
		}
	}
}
