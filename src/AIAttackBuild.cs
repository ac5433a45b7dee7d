/*
 * Building attack AI that adds no members of its own and runs entirely on AIBuildBase's state
 * loop.
 */
using UnityEngine;

public class AIAttackBuild : AIBuildBase
{
}
