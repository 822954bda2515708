/*
 * On every enable, assigns a random sprite from m_pSprites to the first SpriteRenderer in its
 * hierarchy. If flipping is allowed, it also flips the sprite horizontally with roughly even odds.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour
{
    [Header("Sprite Random")]
    public Sprite[] m_pSprites;
    private SpriteRenderer spriteRoot = null;
    public SpriteRenderer SpriteRoot
    {
        get
        {
            if (spriteRoot == null)
            {
                spriteRoot = transform.GetComponentInChildren<SpriteRenderer>();
            }
            return spriteRoot;
        }
        set
        {
            spriteRoot = value;
        }
    }

    public Range AlphaRandom = new Range(.5f, 1f);
    public bool bCanFlip = true;

    void OnEnable()
    {
        int iSpriteIdx = UnityEngine.Random.Range(0, m_pSprites.Length);
        SpriteRoot.sprite = m_pSprites[iSpriteIdx];
        if (bCanFlip)
        {
            // Reads the field directly, since the SpriteRoot call just above has already filled
            // it.
            spriteRoot.flipX = (UnityEngine.Random.Range(0f, 1f) > .5f);
        }
    }
}
