/*
 * Loops a sprite through the named sheets, also in the editor, switching once Speed-scaled time
 * passes one second.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteAnimated : MonoBehaviour
{
    public UISprite Sprite;
    public string[] Sheets;
    private float Timer;
    public float Speed = 1;
    private int CurIndex;
    private int MaxIndex;

    void Awake()
    {
        // Sheets must hold at least one name, as index 0 is shown at once.
        MaxIndex = Sheets.Length;

        Sprite.spriteName = Sheets[CurIndex];
    }

	void Update () {
		{
			Timer += Time.deltaTime * Speed;
			if (Timer > 1)
			{
				Timer = 0;
				
				CurIndex = (CurIndex >= MaxIndex - 1) ? ( 0 ) : ( CurIndex + 1 );
				
				Sprite.spriteName = Sheets[CurIndex];
			}
		}	
	}

}
