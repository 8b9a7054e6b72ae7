using UnityEngine;

namespace  PigeonCoopToolkit.Generic
{
	using System;

	[Serializable]
	public class VersionInformation
	{

		public string Name;
	
		/// <summary>
		/// Major defaults to 1 while Minor and Patch default to 0. A version left unset therefore
		/// reads as 1.0.0.
		/// </summary>
		public int Major = 1;
		public int Minor;
		public int Patch;

		/// <summary>
		/// Initializes a new instance of the <see cref="PigeonCoopToolkit.Generic.VersionInformation"/> class.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="major">Major.</param>
		/// <param name="minor">Minor.</param>
		/// <param name="patch">Patch.</param>
		public VersionInformation ( string name , int major , int minor , int patch )
		{
			Name = name;
			Major = major;
			Minor = minor;
			Patch = patch;
		}

		/// <summary>
		/// Override Print the Version Information
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString ()
		{
			// Example: name "Trails" with 1, 2, 3 prints "Trails 1.2.3".
			return String.Format( "{0} {1}.{2}.{3}" , Name , Major , Minor , Patch );
		}
		
		/// <summary>
		/// Checks to see if the two version informations match
		/// </summary>
		/// <returns><c>true</c>, if the versions match, <c>false</c> otherwise.</returns>
		/// <param name="other">Other.</param>
		/// <param name="looseMatch"> matches if the major and minor match</param>
		public bool Match ( VersionInformation other , bool looseMatch )
		{
		
			// Names must match exactly, case included. A loose match ignores Patch, so 1.2.0
			// matches 1.2.9. A null other throws.
			if (looseMatch) {
				return other.Name == Name && other.Major == Major && other.Minor == Minor;				
			}
			else {
				return other.Name == Name && other.Major == Major && other.Minor == Minor && other.Patch == Patch;				
			}
		
		}
		
		
	}
}
