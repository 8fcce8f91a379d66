/*
 * Tests the more-games list and the news popup against a small HTTP server on the loopback
 * interface. Publisher answers one request per connection with the list, the news text or the news
 * image, and its Hosts string points the game's host mapping at its port; List and NewsVersion can
 * change between starts. Kit.Start waits until the game's three downloads end, so the tests read
 * MoreGames' static state right after it.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Ralvelia;
using UnityEngine;
using Xunit;

namespace Game.Tests {
	/// <summary>
	/// The publisher's host, served on this machine: the game list, the news and its image.
	/// </summary>
	sealed class Publisher : IDisposable {
		/// <summary>
		/// Port 0 lets the system pick a free port, read back by Hosts.
		/// </summary>
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		public string List = Game("RGRI", 1, 2, 3);
		public int NewsVersion = 1;
		static readonly byte[] Png = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

		/// <summary>
		/// A list is a key line, a count, then ten lines per game; a list with another key is
		/// rejected, as the fallback test shows.
		/// </summary>
		public static string Game(string key, params int[] ids) =>
			key + "\n" + ids.Length + "\n" + string.Concat(ids.Select(id =>
				$"{id}\n1\nGame {id}\nPuzzle\nDesc {id}\nMore {id}\n-\nhttp://play.example/game{id}\n-\n-\n"));

		public string Hosts => "publisher.example=127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;

		public Publisher() {
			listener.Start();
			Task.Run(Serve);
		}

		async Task Serve() {
			// Stopping the listener makes the pending accept throw, and the catch ends the loop
			// quietly.
			try {
				while (true) {
					using TcpClient c = await listener.AcceptTcpClientAsync();
					NetworkStream s = c.GetStream();
					var r = new StreamReader(s);
					string request = await r.ReadLineAsync();
					// Headers are read and dropped up to the blank line that ends them; only the
					// request line picks the answer.
					while (!string.IsNullOrEmpty(await r.ReadLineAsync())) { }
					// A request naming NewsImage gets the image bytes, one naming NewsData the
					// news text built from NewsVersion, any other the list.
					byte[] body = request.Contains("NewsImage") ? Png : Encoding.UTF8.GetBytes(request.Contains("NewsData")
						? $"RGNW\n{NewsVersion}\n2\n-\nhttp://play.example/news{NewsVersion}\n-\n-\n" : List);
					// Connection: close with an exact length lets the game read the whole body,
					// and the using disposes the client after each answer.
					byte[] head = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
					await s.WriteAsync(head);
					await s.WriteAsync(body);
				}
			}
			catch (Exception) { }
		}

		public void Dispose() => listener.Stop();
	}

	[Collection("Game")]
	public class MoreGamesTests {
		[Fact]
		public void ListNewGamesLinksAndTheNewsPopup() {
			// Without the saved status and backup files, every listed game counts as new.
			File.Delete(MoreGames.status_filename);
			File.Delete(MoreGames.backup_filename);
			string dir = Kit.NewData();
			using var server = new Publisher();
			using (var log = new Log()) {
				var p = Kit.Start(dir, hosts: server.Hosts);
				Assert.Equal(2, MoreGames.NUM_GAMES);           // this game's own entry is left out
				Kit.Tap(p, 0, 425);                         // MORE GAMES
				Assert.True(MoreGames.GetGameIsNew(0) && MoreGames.GetGameIsNew(1));
				Assert.True(MoreGames.GetIsComingSoon(2) && MoreGames.GetIsComingSoon(3));
				// The first listed game is id 2, whose link the log shows opened.
				Kit.Tap(p, 0, -275, 0.5f);                  // the first game
				Kit.Tap(p, 0, 400, 2f);                     // BACK
				Assert.False(MoreGames.NewGameExists(4));
				Kit.Revisit(p);
				// The news popup appears on the revisit; closing it by its X opens no news link.
				Assert.True(PopupManager.SHOW_POPUP);
				p.Wait(1f);
				p.Tap(575, 735);                                // its X
				p.Wait(1f);
				Assert.False(PopupManager.SHOW_POPUP);
				p.Quit();
				Assert.Contains("[open] http://play.example/game2", log.ToString());
				Assert.DoesNotContain("[open] http://play.example/news", log.ToString());
			}

			// A new NewsVersion makes the popup show again on the next start; a tap on it, even
			// over ZEN, opens the news and keeps the main menu.
			server.NewsVersion = 2;
			using (var log = new Log()) {
				var p = Kit.Start(dir, hosts: server.Hosts);
				Assert.False(MoreGames.NewGameExists(4));
				Kit.Revisit(p);
				Assert.True(PopupManager.SHOW_POPUP);
				p.Wait(1f);
				Vector2 zen = p.GameToScreen(new Vector2(0, -100));
				p.Tap(zen.x, zen.y);                            // on the pop-up, over ZEN
				p.Wait(1f);
				Assert.Equal(GameState.GS_MAIN_MENU, p.Game.game_state);
				Assert.Contains("[open] http://play.example/news2", log.ToString());
			}
		}

		[Fact]
		public void FallsBackOnTheLastGoodListThenTheShippedOne() {
			// Only the backup is deleted here, so the first good list becomes the backup the later
			// starts fall back on.
			File.Delete(MoreGames.backup_filename);
			string dir = Kit.NewData();
			using (var server = new Publisher()) {
				Kit.Start(dir, hosts: server.Hosts);
				Assert.Equal(2, MoreGames.NUM_GAMES);
				server.List = Publisher.Game("XXXX", 1, 4);     // a wrong first line
				Kit.Start(dir, hosts: server.Hosts);
				Assert.Equal(2, MoreGames.NUM_GAMES);
				Assert.Equal("Game 2", MoreGames.GetGameName(0));
			}
			// No server answers on port 9, so the backup list is used; without the backup only the
			// shipped list of one game is left.
			Kit.Start(dir, hosts: "publisher.example=127.0.0.1:9");        // nothing listens there
			Assert.Equal("Game 2", MoreGames.GetGameName(0));
			File.Delete(MoreGames.backup_filename);
			Kit.Start(dir, hosts: "publisher.example=127.0.0.1:9");
			Assert.Equal(1, MoreGames.NUM_GAMES);
			Assert.Equal("Ralvelia Games", MoreGames.GetGameName(0));
		}
	}
}
