/*
 * A repeatable, non-inherited class attribute that names a behaviour a class is bound to, with an
 * optional alias; the one-argument constructor stores an empty alias rather than null.
 */
using System;
namespace Brironix.UISigma.Layout
{
	[AttributeUsage(AttributeTargets.Class, Inherited=false,AllowMultiple=true)]
	public class BoundBehaviourAttribute:Attribute
	{
		private string behaviourName;
		private string behaviourAlias;

		public BoundBehaviourAttribute(string behaviourName, string behaviourAlias)
		{
			this.behaviourName=behaviourName;
			this.behaviourAlias=behaviourAlias;
		}

		public BoundBehaviourAttribute(string behaviourName)
		{
			this.behaviourName=behaviourName;
			this.behaviourAlias=string.Empty;
		}

		public string BehaviourName
		{
			get{return this.behaviourName;}
		}

		public string BehaviourAlias
		{
			get{return this.behaviourAlias;}
		}
	}
}
