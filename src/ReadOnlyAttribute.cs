/*
 * Marker attribute on inspector fields such as ID; it has no members.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{

}
