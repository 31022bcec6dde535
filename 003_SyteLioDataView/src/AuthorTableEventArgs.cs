using System;
using SyteLio.ServerAccess;

namespace SyteLio.DataView
{
	/// <summary>
	/// Carries the profile of the author an AuthorTable has just created, modified or deleted on
	/// the server.
	/// </summary>
	public class AuthorTableEventArgs : EventArgs
	{
		private AuthorProfile profile_;

		public AuthorTableEventArgs(AuthorProfile profile)
		{
			profile_ = profile;
		}

		public AuthorProfile Profile
		{
			get
			{
				return profile_;
			}
		}
	}
}
