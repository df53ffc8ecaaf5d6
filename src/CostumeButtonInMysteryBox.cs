/*
 * Builds a row of token sprites for an outfit preset and lights some of them to show progress.
 * Initialize clones the off icon once per required token and dresses the character in the preset.
 * SetLitTokens then swaps each clone's sprite name, so Initialize must run first to create the
 * token list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CostumeButtonInMysteryBox : MonoBehaviour
{
    public List<UISprite> tokens { get; private set; }
    int numCollected;
    
    public ParticleSystem shineEffect;

    public UISprite background;
	public Character character;
    
    public UISprite OnIcon;
    public UISprite OffIcon;

    public void Initialize( OutfitDatabase.OutfitPreset preset )
    {
        // The two template icons stay hidden; they are only cloned and read for their sprite
        // names.
        OnIcon.gameObject.active = false;
        OffIcon.gameObject.active = false;

        tokens = new List<UISprite>();
        int n = preset.tokensRequired;
        List<Vector3> tokenPositions = UIUtility.GetPositionsForGridLayout( new Vector2( 0.35f, 0.35f ), 1, n, OffIcon.transform.localPosition, true );
        foreach(Vector3 p in tokenPositions)
        {
            UISprite s = (UISprite)Instantiate( OffIcon );
            s.gameObject.active = true;
            s.transform.parent = OffIcon.transform.parent;
            s.transform.localPosition = p;
            s.transform.localScale = OffIcon.transform.localScale;
            s.transform.localRotation = Quaternion.identity;
            tokens.Add( s );
        }

    	character.ApplyCustomization(preset);
    	character.SetRandomExpression();
	}

	public void SetLitTokens(int amount)
	{
		for (int i = 0; i < tokens.Count; i++)
		{
			// With 5 tokens and amount 2, tokens 0 and 1 show the on sprite and 2 to 4 the off
			// sprite; amount 0 or less lights none.
			tokens[i].spriteName = i < amount ? OnIcon.spriteName : OffIcon.spriteName;
		}
	}
}
