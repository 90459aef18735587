/*
 * Declares an empty wrapper class that has no members or behavior.
 */
using UnityEngine;

public class KYWrapper
{
}
