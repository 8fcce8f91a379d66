using UnityEngine;

using Ralvelia;

/// <summary>
/// Draws one full-screen news popup from OnGUI. SHOW_POPUP drives a fade at two units per second,
/// so a full fade in or out takes half a second.
/// </summary>
public class PopupManager : MonoBehaviour {

private const int SHADOW_SZ = 24;

public static bool SHOW_POPUP = false;
public static bool DRAWING_POPUP = false;
private float show_fade = 0;
private int fade_count = 0;

public int sw;
public int sh;
private Vector2 gui_pos = Vector2.zero;
private Vector2 gui_sz = Vector2.zero;

private Rect promo_r = new Rect();
private Rect x_r = new Rect();

public static Texture2D promo_tex;
public Texture2D bg_tex;
public Texture2D x_tex;
public GUISkin skin;

private int X_SZ = 64;

private Color C_off = HSBColor.ConvertToColor(0,0,1);
private Color C_on = HSBColor.ConvertToColor(0,0,0.85f);
private Color C_on2 = HSBColor.ConvertToColor(0,0,0.75f);

private Color C_button_x = Color.black;
private Color C_button_promo = Color.black;

public void Start() {
	sw = Screen.width;
	sh = Screen.height;

	gui_pos.x = sw*0.5f;
	// The popup is square, 75% of the shorter screen side, and the close button is 6% of that. For
	// example, 1280x720 gives 540 and X_SZ 32.
	gui_sz.x = gui_sz.y = Mathf.Min( sh, sw ) * 0.75f;
	X_SZ = (int)(gui_sz.x * 0.06f);
}

public void OnGUI() {
	GUI.skin = skin;


	//* Check SHOW_POPUP to see if a popup needs to animate or simply need to display
	// This currently only supports 1 popup at a time

	// Fade this bad boy in, if SHOW
	if( SHOW_POPUP ) {
		show_fade = Mathf.Min( 1, show_fade + Time.deltaTime * 2 );
	}
	else {
		// Fade it on out
		show_fade = Mathf.Max( 0, show_fade - Time.deltaTime * 2 );
	}

	// Check for paused drawing and act accordingly
	// A 2 frame delay
	if( show_fade > 0 ) {
		// DRAWING_POPUP becomes true only from the third frame in a row with show_fade above zero.
		// It and fade_count reset once the fade reaches zero.
		if( fade_count > 1 ) {
			DRAWING_POPUP = true;
		}
		++fade_count;
	

		// Overlay to dim main wndow
		Color c = Color.white;
		c.a = show_fade;
		GUI.color = c;
		promo_r.x = 0;
		promo_r.y = 0;
		promo_r.width = sw;
		promo_r.height = sh;
		GUI.DrawTexture( promo_r, bg_tex );

		// Frame on top of everything
		c.a = 0.5f ;
		GUI.color = c;
		// At show_fade 1 the popup is centred at 0.5*sh, and at 0 it sits at 1.75*sh, off the
		// bottom of the screen. The squared term eases it in; show_fade 0.5 gives 0.5 + 1.25*0.25
		// = 0.8125*sh.
		gui_pos.y = sh * ( 0.5f + 1.25f * ((1-show_fade)*(1-show_fade)) );
		promo_r.x = gui_pos.x - gui_sz.x*0.5f - SHADOW_SZ*0.5f;
		promo_r.y = gui_pos.y - gui_sz.y*0.5f - SHADOW_SZ*0.5f;
		promo_r.width = gui_sz.x + SHADOW_SZ;
		promo_r.height = gui_sz.y + SHADOW_SZ;
		GUI.Box( promo_r, string.Empty );

		// Content on top of that
		c.a = 1;
		// Shrinks the frame rect back by the shadow margin, so the content sits centred inside the
		// frame.
		promo_r.height -= SHADOW_SZ;
		promo_r.width -= SHADOW_SZ;
		promo_r.x += SHADOW_SZ*0.5f;
		promo_r.y += SHADOW_SZ*0.5f;

		x_r.x = promo_r.x + promo_r.width - X_SZ/2 - SHADOW_SZ*0.5f;
		x_r.y = promo_r.y - X_SZ/2 - SHADOW_SZ*0.5f;
		x_r.height = x_r.width = X_SZ + SHADOW_SZ;

		C_button_x = C_off;
		// RepeatButton is true while it is held, so the dismiss only fires on the frame the mouse
		// button is released over it.
		if( GUI.RepeatButton( x_r, string.Empty ) ) {
			C_button_x = C_on2;
			if( Input.GetMouseButtonUp(0) ) {
				Debug.Log ( "Popup: Dismiss" );
				SHOW_POPUP = false;
			}
		}


		C_button_promo = C_off;
		if( GUI.RepeatButton( promo_r, string.Empty ) ) {
			C_button_promo = C_on;
			if( Input.GetMouseButtonUp(0) ) {
				Debug.Log ( "Popup: Show News URL" );
				MoreGames.OpenNewsLink();
				SHOW_POPUP = false;
			}
		}
		GUI.color = C_button_promo;
		GUI.DrawTexture( promo_r, promo_tex );

		x_r.height -= SHADOW_SZ;
		x_r.width -= SHADOW_SZ;
		x_r.x += SHADOW_SZ*0.5f;
		x_r.y += SHADOW_SZ*0.5f;
		GUI.color = C_button_x;
		GUI.DrawTexture( x_r, x_tex );

	}
	else {
		DRAWING_POPUP = false;
		fade_count = 0;
	}

}

}
