/*
 * Drives a pooled collectible that is taken once, plays its particle effects, hides its sprite and
 * returns itself to the pool two seconds later. Collect sets the flag and disables the collider,
 * then a coroutine plays effects that are spawned lazily from the prefab cache at the pickup's
 * current position. OnSpawned and OnDespawned reset this state so a pooled instance can be reused.
 * Static helpers map a PickupType to a display name and an atlas sprite name, and a comparer gives
 * PickupType equality and hashing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Pickup : GameElementTraits 
{
    /// <summary>
    /// Set by Collect and cleared only by OnSpawned.
    /// </summary>
    private bool collected = false;

    public ParticleSystem effect;
    public ParticleSystem effect2;
    public GameObject sprite;
    public PickupType pickupType;
    /// <summary>
    /// Captured in Awake so the pulse in Update always scales from the authored size rather than
    /// compounding.
    /// </summary>
    private Vector3 orgScale;

    /// <summary>
    /// Spawned on first access through Effect or Effect2 and kept until OnDespawned returns it to
    /// the cache.
    /// </summary>
    private ParticleSystem effectInstance;
    private ParticleSystem effect2Instance;

    // Show different in atlas
    public static string GetPowerUpName (PickupType powerUp)
    {
        switch (powerUp)
        {
            case PickupType.AllBouncers:
                return "Mushroom";
            case PickupType.DoubleStars:
                return "Double Multiplier";
            case PickupType.Drifter:
                return "Bubble";
            case PickupType.Magnet:
                return "Magnet";
            case PickupType.Rocket:
                return "Rocket";
        }
        // Types not listed above yield an empty name.
        return string.Empty;
    }

    public static string GetPowerUpAtlasSpriteName (PickupType powerUp)
    {
        switch (powerUp)
        {
            case PickupType.AllBouncers:
                return "IconPowerup_AllBounce";
            case PickupType.DoubleStars:
                return "IconPowerup_DoubleCoins";
            case PickupType.Drifter:
                return "IconPowerup_Drifter";
            case PickupType.Magnet:
                return "IconPowerup_Magnet";
            case PickupType.Rocket:
                return "IconPowerup_Rocket";
        }
        return string.Empty;
    }

    /// <summary>
    /// The order matters: effects play before the sprite is hidden, and the two-second wait gives
    /// them time to run before the pickup despawns.
    /// </summary>
    private IEnumerator CollectCr ()
    {
        if (Effect != null)
        {
            Effect.Play ();
        }

        if (Effect2 != null)
        {
            Effect2.Play ();
        }

        if (sprite != null)
        {
            sprite.SetActiveRecursively (false);
        }

        yield return new WaitForSeconds (2.0f);
        GameElement.Despawn();
    }

    /// <summary>
    /// Re-enables the collider that Collect turned off, so a reused instance can be hit again.
    /// </summary>
    public void OnSpawned ()
    {
        SphereCollider collider = GetComponent<SphereCollider> ();
        collider.enabled = true;
        collected = false;
    }

    public void OnDespawned ()
    {
        if (effectInstance != null)
        {
            effectInstance.Stop ();
            Director.PrefabCache.Despawn (effectInstance.transform);
            // Clearing the reference makes the next Collect spawn a fresh effect at the pickup's
            // new position.
            effectInstance = null;
        }

        if (effect2Instance != null)
        {
            effect2Instance.Stop ();
            Director.PrefabCache.Despawn (effect2Instance.transform);
            effect2Instance = null;
        }
    }

    // ---------------------------------------------

    public bool Collected { get { return collected; } }

    /// <summary>
    /// The collider is disabled at once so the pickup cannot be collected again while the coroutine
    /// waits.
    /// </summary>
    public void Collect ()
    {
        collected = true;
        SphereCollider collider = GetComponent<SphereCollider> ();
        collider.enabled = false;
        StartCoroutine (CollectCr ());
    }

    /// <summary>
    /// Returns null when no prefab is assigned; otherwise it spawns the instance once and then
    /// reuses it.
    /// </summary>
    private ParticleSystem Effect
    {
        get 
        {
            if (effect == null)
            {
                return null;
            }

            if (effectInstance == null)
            {
                effectInstance = Director.PrefabCache.SpawnStarEffect (effect, transform.position);
            }
            return effectInstance;
        }
    }

    private ParticleSystem Effect2
    {
        get 
        {
            if (effect2 == null)
            {
                return null;
            }

            if (effect2Instance == null)
            {
                effect2Instance = Director.PrefabCache.SpawnStarEffect (effect2, transform.position);
            }
            return effect2Instance;
        }
    }

    // ---------------------------------------------
    public void Update ()
    {
        if (sprite != null)
            {
            // The sine is remapped to 0..1, and raising it to the tenth power gives a short, sharp
            // pulse. At a peak (sin = 1) the scale is 1.1; at sin = 0, 0.5^10 ≈ 0.001, which gives
            // a scale of about 1.0001.
            float scale = 1f + 0.1f * Mathf.Pow (Mathf.Sin (Time.timeSinceLevelLoad * 7) * 0.5f + 0.5f, 10);
            sprite.transform.localScale = orgScale * scale;
        }
    }

    void Awake ()
    {
        orgScale = sprite.transform.localScale;
    }
}

// ---------------------------------------------

public struct PickupParameters
{
    /// <summary>
    /// Stores the values without checking them.
    /// </summary>
    public PickupParameters (float chance, float duration, int playerLevelRequired)
    {
        this.chance = chance;
        this.duration = duration;
        this.playerLevelRequired = playerLevelRequired;
    }

    public float chance;
    public float duration;
    public int playerLevelRequired;
}

class PickupTypeComparer : IEqualityComparer<PickupType>
{
    private PickupTypeComparer()
    {

    }

    /// <summary>
    /// The constructor is private, so this shared instance is the only one.
    /// </summary>
    public static readonly PickupTypeComparer Instance = new PickupTypeComparer();
    public bool Equals (PickupType x, PickupType y)
    {
        return x == y;
    }

    public int GetHashCode (PickupType obj)
    {
        // The hash is the enum's underlying integer, so distinct values hash distinctly.
        return (int)obj;
    }
}
