/*
 * Empty class with no members, not derived from ObjectBase.
 */
using UnityEngine;

namespace Actors
{
    public class ObjectBig
    {
    }
}
