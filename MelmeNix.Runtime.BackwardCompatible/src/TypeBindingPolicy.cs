namespace MelmeNix.Runtime.BackwardCompatible
{
	/// <summary>
	/// Definition of load policy for force backward compatibilty load logic. 
	/// </summary>
	public sealed class TypeBindingPolicy
	{
		/// <summary>
		/// Indicate if assembly check "Strong Name" public key token.
		/// </summary> 
		private readonly bool _checkPublicKeyToken;

		/// <summary>
		/// Initializes a new instance of TypeBindingPolicy class with default value.
		/// </summary>
		public TypeBindingPolicy()
			: this(true)
		{
		}

		/// <summary>
		/// Initializes a new instance of TypeBindingPolicy class.
		/// </summary>
		/// <param name="checkPublicKeyToken">Indicate if assembly check "Strong Name" public key token.</param>
		public TypeBindingPolicy(bool checkPublicKeyToken)
		{
			// The parameterless constructor passes true, so public key token checking is on unless
			// a caller turns it off explicitly.
			_checkPublicKeyToken = checkPublicKeyToken;
		}

		/// <summary>
		/// Gets a bool value determine if check "Strong Name" public key token.
		/// </summary>
		public bool CheckPublicKeyToken
		{
			// Read-only: the value is fixed at construction, so changing the policy means
			// assigning a new instance.
			get
			{
				return _checkPublicKeyToken;
			}
		}
	}
}
