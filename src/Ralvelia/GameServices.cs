/*
 * Holds the store platform and opens a store or web link matching it. InitPlatform must run first,
 * since it sets the platform that OpenDeveloperList switches on.
 */
using UnityEngine;

namespace Ralvelia
{
	public static class GameServices
	{
		public static GamePlatform platform;

		public static void InitPlatform()
		{
			platform = GamePlatform.GOOGLE;
		}

		public static void OpenDeveloperList()
		{
			string url = string.Empty;
			switch (platform)
			{
				case GamePlatform.IOS:
					url = "itms-apps://itunes.com/apps/ralvelia/";
					break;

				case GamePlatform.GOOGLE:
					url = "http://play.google.com/store/apps/developer?id=Ralvelia";
					break;

				case GamePlatform.AMAZON:
					url = "amzn://apps/android?p=com.ralvelia.slydris&showAll=1";
					break;

				case GamePlatform.WP8:
					url = "zune:search?publisher=ralvelia";
					break;

				// Any platform without its own case falls back to the plain web link.
				default:
					url = "http://ralvelia.example/";
					break;
			}
			if (url != string.Empty)
			{
				Application.OpenURL(url);
			}
		}
	}
}
