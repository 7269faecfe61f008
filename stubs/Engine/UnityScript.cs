// Stand-ins for the UnityScript runtime types the scripts use: Boo.Lang.Hash and UnityScript.Lang.Array.
namespace Boo.Lang
{
	public class Hash : System.Collections.Hashtable { }
}

namespace UnityScript.Lang
{
	public class Array : System.Collections.ArrayList { }
}
