using UnityEngine;

/// <summary>
/// The root of a module placed in a scene by hand (for trying a module in the editor). GameEssientials
/// starts the ball at its first PlayerStart; ModuleController replaces it by the same module from the cache.
/// </summary>
public class Module : MonoBehaviour
{
}

/// <summary>Marks where the ball starts in a Module.</summary>
public class PlayerStart : MonoBehaviour
{
}
