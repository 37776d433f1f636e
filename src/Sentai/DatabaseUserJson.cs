/*
 * Container for a user's saved data: basic profile, equipment set lists and owned weapons, each
 * created empty so none is null after construction.
 */
using System.Collections.Generic;

namespace Sentai
{
	//============================================================
	public class DatabaseUserJson
	{
		public UserDataBasis			userdata_basis	= new UserDataBasis();
		public List<UserDataSetlist>	userdata_setlist	= new List<UserDataSetlist>();
		public List<UserDataWeapon>		userdata_weapons	= new List<UserDataWeapon>();
	}
}
