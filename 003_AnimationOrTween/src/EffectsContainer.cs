/*
 * SetRenderQueue sets the render queue of a UI element's material once at Start. It uses a
 * UITexture if present, otherwise a UIHexSprite's atlas material. The remaining classes hold
 * serializable weapon trail and effect configurations, kept in inspector-editable lists and looked
 * up by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetRenderQueue : MonoBehaviour {
    public int offset = 0;
    public RenderQueue renderQueue = RenderQueue.Transparent;

    // Use this for initialization
    protected void Start()
    {
        // Higher queues draw later, so offset shifts the element relative to the chosen queue. For
        // example, offset 1 draws just after objects at that queue.
        int queue = (int)renderQueue + offset;
        UITexture texture = GetComponent<UITexture>();
        if ( texture != null )
        {
            texture.material.renderQueue = queue;
        }
        else
        {
            // Only checked when there is no UITexture, so a UITexture takes priority.
            UIHexSprite hexSprite = GetComponent<UIHexSprite>();

            if ( hexSprite != null )
            {
                hexSprite.atlas.spriteMaterial.renderQueue = queue;
            }
        }
    }
}

class WeaponTrailSection
{
    public Vector3 position;
    public Vector3 up;
    public float   timeCreated;

    public WeaponTrailSection()
    {
    }

    public WeaponTrailSection( Vector3 position, float timeCreated )
    {
        this.position    = position;
        this.timeCreated = timeCreated;
    }
}

// Weapon trail effect data
[System.Serializable]
public class WeaponTrailData 
{
    public string  name;
    public GameObject  trailPrefab;
    public float  time;
    public bool  alwaysUp;
    public float  height = 1.0f;
    public float  minDistance = 0.1f;
    public float  timeTransitionSpeed = 1.0f;
    public float  desiredTime = 0.5f;
    public float  fadeInTime = 0.5f;
    public float  fadeOutTime = 0.5f;
    public string socket;
    public Color  startColor = Color.white;
    public Color  endColor   = new Color(1,1,1,0);
}

public class WeaponTrailsContainer : MonoBehaviour
{
    public List< WeaponTrailData > effects = new List< WeaponTrailData >();

    public WeaponTrailData GetTrailByName( string name )
    {
        // Returns the first entry with a matching name, or null when none matches.
        return effects.Find( ( WeaponTrailData data ) => { return data.name == name; } );
	}
}

public class EffectsContainer : MonoBehaviour
{
    public List< EffectData > effects = new List< EffectData >();

    public EffectData GetEffectByName( string name )
    {
        // Returns the first match or null. The returned EffectData is the list element itself, so
        // changes to it persist in the container.
        return effects.Find( ( EffectData data ) => { return data.name == name; } );
    }
}
