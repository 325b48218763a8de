/*
 * Empty class with no members.
 */
using Actors;
using UnityEngine;
using Scenes;

namespace Game
{
    public class GeneralBuilder
    {
    }
}
