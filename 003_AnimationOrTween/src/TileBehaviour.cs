/*
 * Switches a hex tile's sprite between the default, move, select and attack looks, and shows or
 * hides an optional reticle child for attack and special targeting. Start applies the default look
 * and creates the reticle from reticlePrefab when one is set.
 */
using UnityEngine;

public class TileBehaviour : MonoBehaviour
{
    public Tile tile;

    public UIHexSprite sprite;

    public UIAtlas defaultAtlas;
    public string defaultSprite;
    public Color defaultColor;
    public UIAtlas moveAtlas;
    public string moveSprite;
    public Color moveColor;
    public UIAtlas selectAtlas;
    public string selectSprite;
    public Color selectColor;
    public UIAtlas attackAtlas;
    public string attackSprite;
    public Color attackColor;

    public GameObject reticlePrefab;
    public HUDReticle reticle;

    public Vector3 Size
    {
        get
        {
            return sprite.GetSize();
        }
    }

    void Awake()
    {
        // renderQueue is set on each atlas's material, so it applies to every widget drawing from
        // those atlases, not just this tile.
        defaultAtlas.spriteMaterial.renderQueue = 2997;
        moveAtlas.spriteMaterial.renderQueue = 2997;
        selectAtlas.spriteMaterial.renderQueue = 2997;
        attackAtlas.spriteMaterial.renderQueue = 2997;
    }

    void Start()
    {
        SetDefault();
        if (reticlePrefab != null)
        {
            GameObject reticleObj = NGUITools.AddChild(gameObject, reticlePrefab);
            reticle = reticleObj.GetComponent<HUDReticle>();
            reticle.HideReticles();
        }
    }

    public void SetMove()
    {
        sprite.atlas = moveAtlas;
        sprite.spriteName = moveSprite;
        sprite.color = moveColor;
    }

    /// <summary>
    /// Only shows the reticle; the sprite keeps whatever look it already has.
    /// </summary>
    public void SetAttack()
    {
        if (reticle != null)
            reticle.ShowReticle(AbilityType.Attack);
    }

    public void SetSpecial()
    {
        if (reticle != null)
            reticle.ShowReticle(AbilityType.Special);
    }

    /// <summary>
    /// Applies exactly the same look as SetMove.
    /// </summary>
    public void SetPreview()
    {
        sprite.atlas = moveAtlas;
        sprite.spriteName = moveSprite;
        sprite.color = moveColor;
    }

    public void SetDefault()
    {
        sprite.atlas = defaultAtlas;
        sprite.spriteName = defaultSprite;
        sprite.color = defaultColor;
        if (reticle != null)
            reticle.HideReticles();
    }

    /// <summary>
    /// Same look as SetDefault, but the reticle is left as it is.
    /// </summary>
    public void SetWait()
    {
        sprite.atlas = defaultAtlas;
        sprite.spriteName = defaultSprite;
        sprite.color = defaultColor;
    }

    public void SetSelect()
    {
        sprite.atlas = selectAtlas;
        sprite.spriteName = selectSprite;
        sprite.color = selectColor;
    }

    public void SetTarget()
    {
        sprite.atlas = attackAtlas;
        sprite.spriteName = attackSprite;
        sprite.color = attackColor;
    }

    /// <summary>
    /// True while the sprite uses moveAtlas, which is the case after SetMove or SetPreview.
    /// </summary>
    public bool Equals()
    {
        return sprite.atlas == moveAtlas;
    }
}
