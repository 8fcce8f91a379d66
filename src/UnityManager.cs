/*
 * Starts the game from this scene object. Awake sets the touch flag by runtime platform. StartGame
 * then classifies the device by screen size, aspect and memory, initializes audio, the camera and
 * the render layers, and creates the game. Each frame, Update advances the game and resets mesh
 * bounds around the camera, and LateUpdate has the game draw before pushing each layer's buffers
 * to its mesh. Pausing and quitting save stats.
 */
using UnityEngine;

using Ralvelia;


public class UnityManager : MonoBehaviour
{
	RGame game;
	private int num_render_layers;

	public GameObject[] render_layer;
	public UnityRenderLayer[] render_layer_script;

	public Texture uncomp_texture;
	public Texture comp_texture;

	public GameObject audio_layer;
	public UnityAudioLayer audio_layer_script;

	public UnityCamera main_camera;

	public BoxCollider box;

	public static bool tablet = false;

	public static bool ipad = false;

	public static bool iphone5 = false;

	public static bool TOUCH = true;

	public int ipowerful = 2;


	void Awake()
	{	
		if(Application.platform == RuntimePlatform.Android || 
		    Application.platform == RuntimePlatform.IPhonePlayer)
		{
			TOUCH = true;
		}
		else
		{
			TOUCH = false;
		}
		StartGame();
	}

	void StartGame()
	{
        Application.targetFrameRate = 60;
        int ram = SystemInfo.systemMemorySize;
		// DPI is floored at 128 to cover devices that report 0. For example, 1536 pixels at 264
		// dpi is about 5.8 inches, which counts as a tablet.
		float dpi = Mathf.Max(128, Screen.dpi);
		float width = Screen.width;
		float height = Screen.height;
		float w = width / dpi;
		float h = height / dpi;
		Debug.Log("MEMORY: " + ram + " WI / HI - DPI: " + w + " / " + h + " - " + dpi);
		
		if (h > 5) 
		{
			tablet = true;
		} 
		else 
		{
			tablet = false;
		}
		ipad = tablet;
		float ratio = width / height;
		// A width-to-height ratio below 0.65 means a tall portrait screen; 640×1136 gives about
		// 0.56.
		if (ratio < 0.65f) 
		{
			iphone5 = true;
		} 
		else 
		{
			iphone5 = false;
		}
		
		bool low_memory = false;
		// System memory in MB picks a tier: above 600 gives 2, above 200 gives 1, and anything
		// lower gives 0 and puts the compressed texture on layer 2.
		if (ram > 600) 
		{
			ipowerful = 2;
		} 
		else if (ram > 200) 
		{
			ipowerful = 1;
		} 
		else 
		{
			ipowerful = 0;
			low_memory = true;
		}

		if(Application.isEditor)
		{
			ipowerful = 2;
		}
		
		Debug.Log("TABLET: " + tablet + " W / H / POWER: " + width + " / " + height + " - " + ipowerful);
		
			
		box = GetComponent<BoxCollider>();
		
		audio_layer = GameObject.Find("AudioLayer");
		audio_layer_script = audio_layer.GetComponent<UnityAudioLayer>();
		audio_layer_script.InitAudio();

		main_camera = new UnityCamera();
		main_camera.Init(iphone5);

		// render_layer_script must be at least as long as render_layer, and each layer's index
		// becomes its render queue.
		num_render_layers = render_layer.Length;
		for (int l = 0; l < num_render_layers; l++)
		{
			render_layer_script[l] = render_layer[l].GetComponent<UnityRenderLayer>();
			render_layer_script[l].InitRenderLayer(l);
		}

		if (low_memory)
		{
			render_layer_script[2].SetTexture(comp_texture);
		}
			
		// The game is created only after audio, the camera and the layers are initialized.
		game = new RGame(this);
		game.Initialize();
		game.InitAtlasUVs();
		game.InitDrawing();
		Debug.Log("Finished Loading Unity Manager");
	}
	
	public void UpdateBaseLayer(bool comp = true)
	{
		if (!comp)
		{
			render_layer_script[0].SetTexture(uncomp_texture);
			render_layer_script[2].SetTexture(uncomp_texture);
		}
		else
		{
			render_layer_script[0].SetTexture(comp_texture);
			render_layer_script[2].SetTexture(comp_texture);
		}
	}
	
	void Update()
	{
		game.Update();

		// Every layer except the last gets a 1000-unit box centred on the camera as its mesh
		// bounds.
		for (int l = 0; l < num_render_layers - 1; l++)
		{
			render_layer_script[l].mesh.bounds = new Bounds(main_camera.cam_position, Vector3.one * 1000);
		}
	}

	void LateUpdate()
	{
		game.Draw();
		
		// Runs after game.Draw, so each layer pushes the buffers filled this frame.
		for (int l = 0; l < num_render_layers; l++)
		{
			render_layer_script[l].DrawFinal();
		}
	}
	
	public void OnApplicationQuit()
	{
		game.SaveStats();
	}

	public void OnApplicationPause()
	{
		if (game != null)
		{
			// Auto-pause happens only during live gameplay; the death menu and a dying level are left
			// alone. Stats are saved either way.
			if (game.game_state == GameState.GS_GAMEPLAY && !game.paused && game.sub_state != (int)GameSubState.DEAD && 
			    game.gp_logic_state != LogicState.LEVEL_DYING)
			{
				game.paused = true;
				game.pause_state = 0;
				game.pause_timer = 0;
			}
			game.SaveStats();
		}
	}
}
