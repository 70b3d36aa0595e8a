using System;

namespace Callalor.DDP.FoundationObjects.SystemReflection
{
	/// <summary>
	/// How many instances of a related type a class belongs to.
	/// </summary>
	public enum TypeRelationType
	{
		One
	}

	/// <summary>
	/// The package of related types a class belongs to.
	/// </summary>
	public enum TypeRelationId
	{
		DesktopObjectsPackage
	}

	/// <summary>
	/// Marks the package of related types a class belongs to.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class TypeRelationDynamicsAttribute : Attribute
	{
		private readonly TypeRelationType _relationType;
		private readonly TypeRelationId _relationId;

		public TypeRelationDynamicsAttribute(TypeRelationType relationType, TypeRelationId relationId)
		{
			_relationType = relationType;
			_relationId = relationId;
		}

		public TypeRelationType RelationType
		{
			get { return _relationType; }
		}

		public TypeRelationId RelationId
		{
			get { return _relationId; }
		}
	}
}
