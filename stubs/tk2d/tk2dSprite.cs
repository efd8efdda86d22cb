// Stand-in for 2D Toolkit: sprite collections, sprite definitions and the sprites that show them (no drawing).
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
    public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
}

[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] tk2dSpriteCollectionData collection;
    [SerializeField] tk2dSpriteDefinition currentSprite;
    [SerializeField] Color _color = Color.white;

    public tk2dSpriteCollectionData Collection { get => collection; set => collection = value; }
    public tk2dSpriteDefinition CurrentSprite => currentSprite;
    public Color color { get => _color; set => _color = value; }

    /// <summary>Shows the named sprite of the collection; a blank placeholder of that name where it lacks one.</summary>
    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        collection = newCollection;
        tk2dSpriteDefinition found = null;
        if (newCollection != null)
            foreach (var d in newCollection.spriteDefinitions)
                if (d != null && d.name == spriteName) { found = d; break; }
        // Where the collection has no sprite of that name, this stub still switches to the new
        // collection and shows a blank placeholder; 2D Toolkit logs an error and keeps its current
        // sprite.
        currentSprite = found ?? new tk2dSpriteDefinition { name = spriteName };
        return found != null;
    }

    public bool SetSprite(string newSpriteName) => SetSprite(collection, newSpriteName);
}

public class tk2dSprite : tk2dBaseSprite
{
    public float alpha
    {
        get => color.a;
        set { var c = color; c.a = value; color = c; }
    }

    public void ForceCreateCollider()
    {
        if (GetComponent<Collider>() == null) gameObject.AddComponent<Collider>();
    }
}

public class tk2dFilledSprite : tk2dBaseSprite
{
    [SerializeField] float _fillValue = 1;

    public float fillValue { get => _fillValue; set => _fillValue = value; }
    /// <summary>
    /// Build does nothing in this stub; in 2D Toolkit it rebuilds the sprite's mesh.
    /// </summary>
    public void Build() { }
}
