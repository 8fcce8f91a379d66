using UnityEngine;
using System.Text.RegularExpressions;
using System.IO;


namespace Ralvelia {
public class GameInfo {
	public int id;
	public int release_num;
	public string name;
	public string genre;
	public string desc1;
	public string desc2;
	
	public string link_ios;
	public string link_google;
	public string link_amazon;
	public string link_wp8;
}



/// <summary>
/// Static store for the game list, the news item and the status versions saved under
/// persistentDataPath.
/// </summary>
public static class MoreGames {

public static readonly string status_filename = Application.persistentDataPath + "/StatusData.txt";
public static readonly string backup_filename = Application.persistentDataPath + "/MoreGamesData.txt";
public static string KEY_RELEASE_INFO = "RGRI";
public static string KEY_STATUS = "RGSD";
public static string KEY_NEWS = "RGNW";

//
// TO OPEN THIS GAME
//
public static void OpenThisGame() {
        switch( GameServices.platform ) {
		case GamePlatform.GOOGLE:
            Application.OpenURL( "market://details?id=YOUR_ANDROID_PACKAGE_ID" );
			break;
		case GamePlatform.AMAZON:
			Application.OpenURL( "amzn://apps/android?p=YOUR_ANDROID_PACKAGE_ID" );
			break;
		case GamePlatform.WP8:
			Application.OpenURL( "zune:reviewapp?appid=YOUR_WP8_APP_ID" );
			break;
	}
}


//
// TO OPEN THE GAME LIST
//

// A quick, time limited set of queries to retrieve the game list data
// (If the release url fails to load, we will have no game list)
// (Fallback on the default backup data and no news)

public const float GIVE_UP_TIME = 5.0f;
public static WWW www, nwww, ntwww;
public static string release_file_url = "http://publisher.example/release/MoreGamesData.txt";
public static string news_file_url = "http://publisher.example/release/NewsData.txt";
public static string news_texture_url = "http://publisher.example/release/NewsImage.png";
public static float check_time = 0;
public static bool www_done = false;
public static bool nwww_done = false;
/// <summary>
/// Starts true so CheckNewsWWW never polls ntwww before a texture download has been started.
/// </summary>
public static bool ntwww_done = true;

public static void DownloadGameList( int this_game_id ) {
		// Call for the platform, so it can open back
		// up the JNI wrapper, if on android
		GameServices.InitPlatform();
	
		// Load the last known local data set
		LoadStatusData();

		// Store off the game's unique identifier
		THIS_GAME_ID = this_game_id;
	
		Debug.Log( "Starting download of game list and news" );
	
		// Start download of the main games list
		www_done = false;
		check_time = 0;
		// The random query value (0 to 49999) makes each request URL differ, so a cached copy is
		// less likely to be returned.
		www = new WWW( release_file_url + "?p=" + Random.Range(0,50000).ToString() );

		// Start download of the news info
		nwww_done = false;
		nwww = new WWW( news_file_url + "?p=" + Random.Range(0,50000).ToString() );
}

/// <summary>
/// Call once per frame after DownloadGameList, since www is only created there. force_give_up falls
/// back to the backup data at once.
/// </summary>
public static void CheckWWW( bool force_give_up = false ) {
	// Check download status of the game list
	// Returning immediately if we are done
	if( www_done ) {
		return;
	}
	else if( www.isDone ) {
		Debug.Log( "Retrieved MoreGames file" );

		// File retrieved, overwrite our local file and open it across
		// WWW file may fail to start at all if server has issues returning data
		// Catch this and use local files

		// File for some reason may not have gotten data, check size
		// If 0, use local file -- For some reason it will not enter catch scope
		try {
			// The backup file is only overwritten after the download parses, so an unreadable
			// download never replaces good local data.
			if( www.bytesDownloaded > 0 && ReadGameData( www.text ) ) {
				WriteGameData( www.text );
			}
			else {
				Debug.Log( "Could not use downloaded MoreGames file: " + www.error + " Bytes: " + www.bytesDownloaded.ToString() );
				LoadBackupData();
			}
		}
		catch {
			Debug.Log( "MoreGames file failed to download at all" );
			LoadBackupData();
		}
		
		www_done = true;
	}
	
	// If we waited too long, fallback to local files
	// Hard to projec download speed reliably
	check_time += Time.deltaTime;
	// Time only accumulates across calls made while www_done was false; past GIVE_UP_TIME seconds
	// it stops waiting and uses local data.
	if( check_time > GIVE_UP_TIME || force_give_up ) {
		Debug.Log( "Could not download MoreGames file" );
		LoadBackupData();
		
		www_done = true;
	}	
}

public static void CheckNewsWWW() {
	// Check download status of the news information
	// If the news is new, attempt a download of the news image
	if( !nwww_done ) {
		if( nwww.isDone ) {
			Debug.Log( "Retrieved News file" );
		
			try {
				if( nwww.bytesDownloaded > 0 && ReadNewsData( nwww.text ) ) {
					// Decide if we are not a news id we would display
					// And a newer version on the server is getting queried
					if( news_id != THIS_GAME_ID && news_version > NEWS_CUR_VERSION ) {
						Debug.Log( "Beginning download of News Image" );
					

						// File downloaded and parsed,
						// Init news image download
						ntwww_done = false;
						ntwww = new WWW( news_texture_url + "?p=" + Random.Range(0,50000).ToString() );
					}
					else {
						Debug.Log( "Ignoring news image because of version/ID: " +
								   news_id.ToString() + "/" + THIS_GAME_ID.ToString() + " -- " +
								   news_version.ToString() + "/" + NEWS_CUR_VERSION.ToString() );
				
						ntwww_done = true;
					}
				}
				else {
					Debug.Log( "News file failed to read: " + nwww.error + " Bytes: " + nwww.bytesDownloaded.ToString() );
				}
			}
			catch {
				Debug.Log( "News file failed to download at all" );
			}

			// Set whatever the outcome, so a failed news fetch is not retried and news_ready stays
			// false.
			nwww_done = true;
		}
	}
	else if( !ntwww_done && ntwww.isDone ) {
		Debug.Log( "Retrieved News texture" );
		
		// Take file
		news_texture = ntwww.texture;
		PopupManager.promo_tex = news_texture;
		ntwww_done = true;

		// We can display a popup now
		news_ready = true;
	}
}

//
// New News Pieces
//

public static bool news_ready = false;
public static int news_id = -1;
public static int news_version = -1;
public static int NEWS_CUR_VERSION = -1;
public static Texture2D news_texture = null;

public static bool ReadNewsData( string s ) {
	// Splits on CRLF, CR or LF. CRLF comes first so it counts as one break, not two.
	string[] s_arr = Regex.Split( s, "\r\n|\r|\n" );
	if( s_arr.Length > 0 ) {
		// Expected layout is a header containing KEY_NEWS, then version, id, and the iOS, Google,
		// Amazon and WP8 links. A missing line throws, and the catch returns false.
		if( s_arr[0].Contains( KEY_NEWS ) ) {
			try {

				// Get News Info Data
				news_version = int.Parse( s_arr[1] );
				news_id = int.Parse( s_arr[2] );

				news_link_ios = s_arr[3];
				// Links shorter than 10 characters are treated as absent.
				if( news_link_ios.Length < 10 )
					news_link_ios = string.Empty;

				news_link_google = s_arr[4];
				if( news_link_google.Length < 10 )
					news_link_google = string.Empty;

				news_link_amazon = s_arr[5];
				if( news_link_amazon.Length < 10 )
					news_link_amazon = string.Empty;

				news_link_wp8 = s_arr[6];
				if( news_link_wp8.Length < 10 )
					news_link_wp8 = string.Empty;


				Debug.Log( "News -- Platform: " + GameServices.platform.ToString() + " / " + GetNewsLink() );
				if( GetNewsLink() == string.Empty ) {
					Debug.Log( "Blank news link, ignoring.  Version: " + news_version.ToString() + " ID: " + news_id.ToString() );
					// With no link for this platform, the version is pinned to the stored one, so
					// CheckNewsWWW's version test fails and no image is fetched.
					news_version = NEWS_CUR_VERSION;
				}

				return true;
			}
			catch {
				Debug.Log( "Failed to read News Data" );
			}
		}
		else {
			Debug.Log( "News data had invalid header" );
		}
	}
	else {
		Debug.Log( "News data is blank?" );
	}
	
	return false;
}

public static int attempts = 0;
/// <summary>
/// Every call counts. The popup shows on the min_attempt-th call or later, once news is ready; the
/// default of 2 skips the first call.
/// </summary>
public static void MaybeShowNews( int min_attempt = 2 ) {
	++attempts;
	if( attempts >= min_attempt && news_ready ) {
		Debug.Log( "Showing the news popup image" );
		
		PopupManager.SHOW_POPUP = true;
		SetNewsUsed();
	}
}

public static void SetNewsUsed() {
	// Ignore this version
	news_ready = false;
	
	// Save that we used this news with this more game version
	NEWS_CUR_VERSION = Mathf.Max( news_version, NEWS_CUR_VERSION );
	SaveStatusData();
}

public static void SetMoreGamesUsed() {
	// Set our max version we've clicked on as the max version
	MORE_CUR_VERSION = MaxMoreGameVersion();
	SaveStatusData();			
}

//
// Status Data
//
public static int MORE_CUR_VERSION = -1; // The latest game version we have saved

// Loads the application's status information in the Application.persistentDataPath
// The NEWS_CUR_VERSION is the greatest version of NEWS displayed (assuming it was "new")
// The MORE_CUR_VERSION is the greatest version of GAMES listed in MoreGames (assuming it was "new" when it was listed)
public static void LoadStatusData() {
	// The status file holds a KEY_STATUS line, then MORE_CUR_VERSION, then NEWS_CUR_VERSION.
	// Without the file, both stay -1.
	if( File.Exists( status_filename ) ) {
		StreamReader reader = new StreamReader( status_filename );
		string filetext = reader.ReadToEnd();
		reader.Close();

		string[] s_arr = Regex.Split( filetext, "\r\n|\r|\n" );
		if( s_arr.Length > 0 && s_arr[0].Contains( KEY_STATUS ) ) {
			try {
				MORE_CUR_VERSION = int.Parse( s_arr[1] );
				NEWS_CUR_VERSION = int.Parse( s_arr[2] );
			}
			catch {
				Debug.Log( "Failed to read Status Data" );
			}
		}
	}
}

// Saves the application's status information into Application.persistentDataPath
public static void SaveStatusData() {
	
	StreamWriter writer = new StreamWriter( status_filename );
	
	// Same three-line layout that LoadStatusData reads back.
	string s = KEY_STATUS + "\n";
	s += MORE_CUR_VERSION.ToString() + "\n";
	s += NEWS_CUR_VERSION.ToString() + "\n";
	
	writer.Write(s);
	writer.Close();
}

//
// Game List Data
//

// Loads the game list from a persistent data file, falling back on the original file
public static void LoadBackupData() {
	// Try to load local data
	if( File.Exists(backup_filename) ) {
		Debug.Log( "MoreGames loading local data" );
	
		StreamReader reader = new StreamReader( backup_filename );
		string filetext = reader.ReadToEnd();
		reader.Close();
		
		// If data read correctly, we are done
		if( ReadGameData( filetext ) ) {
			return;	
		}
	}
	
	// Load default data
	Debug.Log( "MoreGames loading default resources data" );
	
	// The last fallback is the MoreGamesData text asset bundled in Resources.
	TextAsset txt = (TextAsset)Resources.Load( "MoreGamesData", typeof(TextAsset) );
	if( txt == null ) {
		Debug.Log( "MoreGamesData not found in Resources" );
		return;
	}

	// If data read correctly, we are done
	if( ReadGameData( txt.text ) ) {
		return;
	}	
	
	// Odd, neither files worked
	Debug.Log( "Failed to read any MoreGamesData" );
}

// Write a backup data file to persistent memory
public static void WriteGameData( string s ) {
	
	StreamWriter writer = new StreamWriter( backup_filename );
	
	writer.Write(s);
	writer.Close();
}

// Reads the game list data from a string of lines
public static int num_games_in_list = 0;
/// <summary>
/// One-element placeholders until ReadGameData sizes them to the parsed count.
/// </summary>
public static GameInfo[] games = new GameInfo[1];
public static int THIS_GAME_ID = -1;
public static int NUM_GAMES = 0;
public static int[] id_ref = new int[1];
/// <summary>
/// Returns 0 when no games are listed, so SetMoreGamesUsed then stores 0.
/// </summary>
public static int MaxMoreGameVersion() {
	int mx = 0;
	for( int idx = 0; idx < NUM_GAMES; ++idx ) {
		if( NUM_GAMES > idx ) {
			mx = Mathf.Max( mx, games[id_ref[idx]].release_num );
		}
	}
	
	return mx;	
}
/// <summary>
/// idx is a display slot mapped through id_ref, not an index into games.
/// </summary>
public static bool GetGameIsNew( int idx ) {
	return NUM_GAMES > idx ? games[id_ref[idx]].release_num > MORE_CUR_VERSION : false;	
}
public static void OpenGameLink( int idx ) {
	string s = GetGameLink( idx );
	if( s != string.Empty ) {
		Application.OpenURL( s );
	}
}
public static string GetGameLink( int idx, bool bypass = false ) {
	if( NUM_GAMES > idx || bypass ) {
			switch( GameServices.platform ) {
			default:
				return string.Empty;

			case GamePlatform.IOS:
				return games[id_ref[idx]].link_ios;
			case GamePlatform.GOOGLE:
				return games[id_ref[idx]].link_google;
			case GamePlatform.AMAZON:
				return games[id_ref[idx]].link_amazon;
			case GamePlatform.WP8:
				return games[id_ref[idx]].link_wp8;
			}
	}
	
	return string.Empty;
}
public static string GetGameLinkRaw( int idx ) {
	// Takes a raw index into games, because UpdateIDRefs calls it before id_ref is filled.
	if( idx < num_games_in_list ) {
			switch( GameServices.platform ) {
			default:
				return string.Empty;

			case GamePlatform.IOS:
				return games[idx].link_ios;
			case GamePlatform.GOOGLE:
				return games[idx].link_google;
			case GamePlatform.AMAZON:
				return games[idx].link_amazon;
			case GamePlatform.WP8:
				return games[idx].link_wp8;
			}
	}
	
	return string.Empty;
}
public static void OpenNewsLink() {
	string s = GetNewsLink();
	if( s != string.Empty ) {
		Application.OpenURL( s );
	}
}
public static string GetNewsLink() {
			switch( GameServices.platform ) {
			default:
				return string.Empty;

			case GamePlatform.IOS:
				return news_link_ios;
			case GamePlatform.GOOGLE:
				return news_link_google;
			case GamePlatform.AMAZON:
				return news_link_amazon;
			case GamePlatform.WP8:
				return news_link_wp8;
			}
}

public static string news_link_ios;
public static string news_link_google;
public static string news_link_amazon;
public static string news_link_wp8;

public static bool ReadGameData( string s ) {
	string[] s_arr = Regex.Split( s, "\r\n|\r|\n" );
	if( s_arr.Length > 0 ) {
		if( s_arr[0].Contains( KEY_RELEASE_INFO ) ) {
			try {
				// Get Num Games
				num_games_in_list = int.Parse( s_arr[1] );
				Debug.Log( "MoreGames - Games: " + num_games_in_list.ToString() );
				
				// Read Games
				games = new GameInfo[num_games_in_list];
				id_ref = new int[num_games_in_list];
				int arr_iter = 2;
				for( int game_iter = 0; game_iter < num_games_in_list; ++game_iter ) {
					games[game_iter] = new GameInfo();
				
					games[game_iter].id = int.Parse( s_arr[arr_iter] );
					++arr_iter;

					games[game_iter].release_num = int.Parse( s_arr[arr_iter] );
					++arr_iter;
				
					games[game_iter].name = s_arr[arr_iter];
					++arr_iter;
					
					games[game_iter].genre = s_arr[arr_iter];
					++arr_iter;
				
					games[game_iter].desc1 = s_arr[arr_iter];
					++arr_iter;
				
					games[game_iter].desc2 = s_arr[arr_iter];
					++arr_iter;
				
					games[game_iter].link_ios = s_arr[arr_iter];
					if( games[game_iter].link_ios.Length < 10 )
						games[game_iter].link_ios = string.Empty;

					++arr_iter;
					
					games[game_iter].link_google = s_arr[arr_iter];
					if( games[game_iter].link_google.Length < 10 )
						games[game_iter].link_google = string.Empty;

					++arr_iter;

					games[game_iter].link_amazon = s_arr[arr_iter];
					if( games[game_iter].link_amazon.Length < 10 )
						games[game_iter].link_amazon = string.Empty;

					++arr_iter;

					games[game_iter].link_wp8 = s_arr[arr_iter];
					if( games[game_iter].link_wp8.Length < 10 )
						games[game_iter].link_wp8 = string.Empty;

					++arr_iter;
				}

				// Runs after every game is parsed, because the filter depends on THIS_GAME_ID and
				// the current platform's links.
				UpdateIDRefs();
				return true;
			}
			catch {
				Debug.Log( "MoreGames file reading exception" );
			}
		}
		else {
			Debug.Log( "MoreGames - Format not correct: |" + s_arr[0] + "|" );
			return false;
		}
	}
	else {
		Debug.Log( "MoreGames - Blank file?" );
		return false;
	}
	
	return false;
}

public static void UpdateIDRefs() {
	int n = 0;
	
	for( int i = 0; i < num_games_in_list; ++i ) {
		// Verify link exists
		string link_raw = GetGameLinkRaw(i);
		
		// Skips this game itself and any game without a link of 10 or more characters for this
		// platform. id_ref[0..n) maps display slots to the remaining games.
		if( games[i].id == THIS_GAME_ID || link_raw.Length < 10 ) {
			continue;	
		}
		
		id_ref[n] = i;
		Debug.Log( "Game list: " + games[i].name + " - Link: [" + link_raw + "]" );
		
		++n;
	}
	
	NUM_GAMES = n;
}

public static bool GetIsComingSoon( int idx ) {
	// Slots at or beyond NUM_GAMES are placeholders with fixed "Coming Soon" text.
	return NUM_GAMES > idx ? false : true;
}

public static string GetGameName( int idx ) {
	return NUM_GAMES > idx ? games[id_ref[idx]].name : "Coming Soon";
}
public static string GetGameGenre( int idx ) {
	return NUM_GAMES > idx ? games[id_ref[idx]].genre : string.Empty;
}
public static string GetGameDesc1( int idx ) {
	return NUM_GAMES > idx ? games[id_ref[idx]].desc1 : "More games on the way";
}
public static string GetGameDesc2( int idx ) {
	return NUM_GAMES > idx ? games[id_ref[idx]].desc2 : "Check back soon!";
}

/// <summary>
/// Checks only the first num_to_check display slots. Slots beyond NUM_GAMES count as not new.
/// </summary>
public static bool NewGameExists( int num_to_check = 4 ) {
	for( int i = 0; i < num_to_check; ++i ) {
		if( GetGameIsNew(i) ) {
			return true;	
		}	
	}
	
	return false;
}


public static void OpenAllGames() {
	GameServices.OpenDeveloperList();
}


}
}
