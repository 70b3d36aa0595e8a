using System;

namespace Callalor.DDP.FoundationObjects.SystemReflection
{
	/// <summary>
	/// Names the class object a class stands for.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class ClassObjectAttribute : Attribute
	{
		private readonly string _name;

		public ClassObjectAttribute(string name)
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}
	}
}
