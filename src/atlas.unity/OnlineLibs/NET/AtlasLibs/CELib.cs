/*
 * Exposes one native Atlas export that maps an id string to a string.
 */
using System.Runtime.InteropServices;

namespace atlas
{
	public class CELib
	{
        [DllImport("Atlas", EntryPoint = "ATLAS_GetTLEData")]
        public static extern string ATLAS_GetTLEData(string id);

	}
}
