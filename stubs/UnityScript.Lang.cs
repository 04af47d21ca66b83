// Stand-in for the UnityScript runtime's namespace, which GuardSpawn imports and uses nothing of.
namespace UnityScript.Lang { }
