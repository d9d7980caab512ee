// Stand-in for UnityEngine: the engine namespace, filled by the files beside this one.
namespace UnityEngine
{
}
