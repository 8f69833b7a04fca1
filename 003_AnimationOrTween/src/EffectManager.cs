/*
 * Runs timed visual effects attached to a unit. An Effect waits out its delay, then spawns a copy
 * of its prefab at the owner, and counts down its duration unless it is immortal. It destroys that
 * copy when time runs out or its particle system stops. EffectManager keeps one unit's effects:
 * StartEffect builds and adds them, Update ticks each one and then drops those that report they
 * are finished. EffectData is the serializable configuration. EffectTarget and EffectTargets carry
 * tile and unit targets with a completion callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class Effect
{
    public string name;
    public readonly bool isValid;

    private GameObject instance;
    private EffectData data;
    public  bool immortal;

    private BaseUnit owner;
    private ParticleSystem particles;

    public float delay      = float.Epsilon;
    /// <summary>
    /// Stays at MaxValue when the data's duration is zero or negative, so such an effect has no
    /// timeout and ends only when its particles stop or StopEffect is called.
    /// </summary>
    public float duration   = float.MaxValue;

    bool inDelay = true;

    /// <summary>
    /// On an empty name or a missing prefab, asserts and returns with isValid false and data unset,
    /// so callers must check isValid before using the effect. A delay at or below Epsilon spawns at
    /// once.
    /// </summary>
    public Effect( EffectData data, BaseUnit owner )
    {
        isValid = false;

        if ( string.IsNullOrEmpty( data.name ) )
        {
            DebugUtils.Assert( "Effect name cannot be empty" );
            return;
        }

        if ( string.IsNullOrEmpty( data.prefabPath ) && data.prefab == null )
        {
            DebugUtils.Assert( "Effect prefab must be specified."  );
            return;
        }

        this.data   = data;
        delay       = this.data.delay;
        if ( this.data.duration > 0.0f )
        {
            duration = this.data.duration;
        }

        this.owner  = owner;

        name        = data.name;
        immortal    = data.immortal;
        isValid     = true;

        if ( delay <= float.Epsilon )
        {
            inDelay = false;
            InitEffect();
        }
    }

    /// <summary>
    /// Does nothing when invalid or already spawned, so calling it more than once does no harm. A
    /// direct prefab reference wins over prefabPath, which is loaded for the owner's team.
    /// </summary>
    public void InitEffect()
    {
        if ( isValid && instance == null )
        {
            if ( data.prefab != null )
            {
                instance = data.prefab;
            }
            else
            {
                instance = ResourcesHelper.Load( owner.team, data.prefabPath );
            }

            if ( instance != null )
            {
                if ( data.customTransform )
                {
                    // The custom offset and rotation are combined with the prefab's own transform
                    // and placed in world space. The copy is parented to the owner only when
                    // isLocal is set.
                    instance = Object.Instantiate( instance, data.customPosition + instance.transform.position, data.customRotation * instance.transform.rotation ) as GameObject;
                    if ( data.isLocal )
                    {
                        instance.transform.parent = owner.transform;
                    }
                }
                else if ( !string.IsNullOrEmpty( data.socket ) && owner.ObjectSocketSystem != null )
                {
                    instance = owner.ObjectSocketSystem.InstantiateAndAttachObject( instance, data.socket );
                    // The object is attached to the socket first, then detached when not local. It
                    // keeps the socket's spawn pose but does not follow the owner afterwards.
                    if ( !data.isLocal )
                    {
                        instance.transform.parent = null;
                    }
                }
                else
                {
                    // The prefab's position acts as an offset from the owner. For example, owner
                    // at (2,0,3) and prefab at (0,1,0) spawns at (2,1,3).
                    instance = Object.Instantiate( instance, owner.transform.position + instance.transform.position, instance.transform.rotation ) as GameObject;
                    if ( data.isLocal )
                    {
                        instance.transform.parent = owner.transform;
                    }
                } 

                // Null when the root has no ParticleSystem. Such an effect then ends only by
                // duration or StopEffect.
                particles = instance.GetComponent<ParticleSystem>();
            }
        }
    }
    
    public void ReleaseInstance()
    {
        if ( isValid && instance != null )
        {
            particles = null;
            Object.Destroy( instance );
            instance = null;
        }
    }

    /// <summary>
    /// The duration is not counted down on the tick the delay expires. For example, delay 0.5 with
    /// dt 0.3 leaves 0.2, and the next 0.3 tick spawns the effect.
    /// </summary>
    public void Update( float dt )
    {
        if ( inDelay )
        {
            delay -= dt;
            if ( delay <= float.Epsilon )
            {
                inDelay = false;
                InitEffect();
            }
        }
        else
        if ( !immortal )
        {
            duration -= dt;
            if ( duration <= float.Epsilon )
            {
                ReleaseInstance();
            }
        }

        // Also runs for immortal effects, so an immortal effect is released once its particles
        // finish. The implicit Unity bool check is false for a destroyed component.
        if ( particles && !particles.IsAlive() )
        {
            ReleaseInstance();    
        }
    }

    /// <summary>
    /// Effects still in delay are kept. A missing instance means the effect was released or the
    /// prefab failed to load, so it is pruned on the next RemoveAll.
    /// </summary>
    private bool MustBeDeleted()
    {
        if ( inDelay )
        {
            return false;
        }

        if ( instance == null )
        {
            return true;
        }

        if ( !immortal && duration < float.Epsilon )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Static wrapper so that MustBeDeleted can be passed as a Predicate to List.RemoveAll.
    /// </summary>
    public static bool IsEffectInvalid( Effect effect )
    {
        return effect.MustBeDeleted();
    }
}

[ System.Serializable ]
public class EffectData
{
    public string       name;
    [HideInInspector]
    public string       prefabPath;
    public GameObject   prefab;
    public string       socket;
    public float        delay;
    public float        duration;
    public bool         immortal;
    public bool         isLocal;
    [HideInInspector]
    public bool         customTransform;
    [HideInInspector]
    public Vector3      customPosition = Vector3.zero;
    [HideInInspector]
    public Quaternion   customRotation = Quaternion.identity;

    /// <summary>
    /// Field-by-field copy. The prefab GameObject reference is shared, not duplicated.
    /// </summary>
    public EffectData Clone()
    {
        return new EffectData()
        {
            name            = name,
            prefabPath      = prefabPath,
            prefab          = prefab,
            socket          = socket,
            delay           = delay,
            duration        = duration,
            immortal        = immortal,
            isLocal         = isLocal,
            customTransform = customTransform,
            customPosition  = customPosition,
            customRotation  = customRotation
        };
    }
}

public class EffectManager
{
    private BaseUnit owner;
    private List< Effect > effects = new List< Effect >();

    public EffectManager( BaseUnit owner )
    {
        this.owner = owner;
    }

    public void StartEffect( EffectData newEffectData )
    {
        // Prunes finished effects first, so the list does not grow between Update calls.
        effects.RemoveAll( Effect.IsEffectInvalid );

        // During replay skipping, game over, or while the owner or grid is loading, only immortal
        // effects are started.
        if ( GameController.Instance.SkipReplay || GameController.Instance.IsGameOver() || owner.IsLoading || GridManager.Instance.Grid.IsLoading )
        {
            if ( !newEffectData.immortal )
            {
                return;
            }
        }

        if ( GameController.Instance.IsGameOver() && newEffectData.immortal )
        {
            // Writes into the passed EffectData object itself, not a copy. This makes an immortal
            // effect at game over spawn immediately.
            newEffectData.delay = 0.0f;
        }

        Effect newEffect = new Effect( newEffectData, owner ); 
        if ( newEffect.isValid )
        {
            effects.Add( newEffect );
        }
    }

    public void StopEffect( string effectName )
    {
        // Only the first effect with that name is stopped. Later duplicates stay in the list.
        Effect matchingEffect = effects.Find( ( Effect effect ) => { return effect.name == effectName; } );
        if ( matchingEffect != null )
        {
            matchingEffect.ReleaseInstance();
            effects.Remove( matchingEffect );            
        }
    }
	
	/// <summary>
	/// Prunes after the loop, so the list is not changed while it is being indexed.
	/// </summary>
	public void Update( float dt )
    {
        for ( int idx = 0; idx < effects.Count; ++idx )
        {
            effects[ idx ].Update( dt );
        }

        effects.RemoveAll( Effect.IsEffectInvalid );
	}
}

public class EffectTarget
{
    public Tile         targetTile;
    public BaseUnit     targetUnit;
    /// <summary>
    /// Untyped, so readers must cast it to whatever type the producer stored.
    /// </summary>
    public object       effectData;
    public float        delay;

    public EffectTarget Clone()
    {
        return new EffectTarget()
        {
            targetTile  = targetTile,
            targetUnit  = targetUnit,
            effectData  = effectData,
            delay       = delay
        };
    }
}

/// <summary>
/// A list of targets that also stores the source and target tiles of the action.
/// OnApplyStateCompleted calls the callback only when one is set.
/// </summary>
public class EffectTargets : BetterList<EffectTarget>
{
    public Tile sourceTile;
    public Tile targetTile;
    /// <summary>
    /// Runs when the unit state that applies these targets has finished.
    /// </summary>
    public Callback onApplyStateCompleted;

    public void OnApplyStateCompleted()
    {
        if (onApplyStateCompleted != null)
            onApplyStateCompleted();
    }
}
