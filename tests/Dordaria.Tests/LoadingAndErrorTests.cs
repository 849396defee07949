/*
 * Tests the loading overlay and the error window by running the engine's player loop and reading
 * the screen dump. Errors come from coroutines started on AssetBundleLoader.Current that throw
 * after one frame. The server's bug-record list then shows whether a report was sent. The online
 * tests log in from the title; the local ones begin straight on mainscene, where Game.Begin has
 * left local mode on.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using Dordaria.Core;
using Dordaria.Other;
using UnityEngine;
using Xunit;

namespace Dordaria.Tests
{
    // The loading screen (AssetBundleLoader, LoadingManager, Progress_Bar) and the error window (GlobalConstants.Handler).
    [Collection("Game")]
    public class LoadingAndErrorTests
    {
        [Fact]
        public void TheLoadingScreenShowsWhileTheMenusBundlesLoad()
        {
            Game.Begin();
            Game.Login(Menu.NewUser("load"));
            // The bar counts the menu's four bundles: "(downloads) n/4\nbundle".
            Assert.True(Player.RunUntil(() => Regex.IsMatch(Menu.Screen, "Text \"\\(\\d\\) \\d/4\\\\n"), 10));
            Assert.Contains("LoadingInfo \"加载资源... ", Menu.Screen);

            // Ends once the gold label has been filled and no loading request is open.
            Assert.True(Player.RunUntil(() => FindObjectOfType<MainSceneButtonManager>()?.gold.text != "" && !LoadingManager.IsLoadind, 10));
            Assert.DoesNotContain("SimpleLoading", Menu.Screen);
        }

        // Each Loading of an id needs its own Loadfinish before the overlay goes.
        [Fact]
        public void TheLoadingScreenStaysUntilEveryRequestFinished()
        {
            Game.Begin();
            LoadingManager.Loading("menus");
            LoadingManager.Loading("menus");
            // One of the two requests for the id is still open, so the overlay stays, showing that
            // id.
            LoadingManager.Loadfinish("menus");
            Player.Run(0.1f);
            Assert.Contains("LoadingInfo \"menus... ", Menu.Screen);
            LoadingManager.Loadfinish("menus");
            Player.Run(0.1f);
            Assert.DoesNotContain("SimpleLoading", Menu.Screen);
        }

        /// <summary>
        /// Yielding first makes the throw happen when the player loop resumes the coroutine, not
        /// inside StartCoroutine.
        /// </summary>
        static IEnumerator Fail(string message)
        {
            yield return null;
            throw new InvalidOperationException(message);
        }

        /// <summary>
        /// Counts the server's bug records whose content holds the marker; a record without content
        /// is skipped.
        /// </summary>
        static int Reports(string marker) => Api.Get("/admin/bugRecords").GetProperty("reports").EnumerateArray()
            .Count(r => r.TryGetProperty("content", out var c) && c.GetString().Contains(marker));

        [Fact]
        public void AnExceptionShowsTheErrorWindowAndReportsIt()
        {
            Menu.LoginAs(Menu.NewUser("err"));
            // The GUID makes the marker unique, so records left by other tests are not counted.
            var marker = "menus-" + Guid.NewGuid().ToString("N");
            AssetBundleLoader.Current.StartCoroutine(Fail(marker));
            Player.Run(1);
            Assert.Contains($"Error Text \"InvalidOperationException: {marker}", Menu.Screen);
            Assert.Equal(1, Reports(marker));
            // The report names the player's pk_user before the exception, with three spaces
            // between the parts.
            Assert.Equal(1, Reports($"pk_user   {GlobalConstants.PlayerInfo.pk_user}   InvalidOperationException: {marker}"));

            Game.Do("click Close");
            Assert.DoesNotContain("Fatal Error", Menu.Screen);
        }

        [Fact]
        public void InLocalModeTheErrorWindowShowsWithoutReport()
        {
            Game.Begin("mainscene");
            Menu.Loaded();
            var marker = "menus-" + Guid.NewGuid().ToString("N");
            AssetBundleLoader.Current.StartCoroutine(Fail(marker));
            Player.Run(1);
            // The window shows as in online mode, but no record reaches the server.
            Assert.Contains("Fatal Error", Menu.Screen);
            Assert.Equal(0, Reports(marker));
        }

        // The game's own end of battle ("Game_Over: Game Over") is an expected exception: no window.
        [Fact]
        public void TheGameOverExceptionRaisesNoWindow()
        {
            Game.Begin("mainscene");
            Menu.Loaded();
            // Thrown the same way as Fail, only the exception type differs.
            AssetBundleLoader.Current.StartCoroutine(GameOver());
            Player.Run(1);
            Assert.DoesNotContain("Fatal Error", Menu.Screen);
        }

        static IEnumerator GameOver()
        {
            yield return null;
            throw new Game_Over("Game Over");
        }

        static T FindObjectOfType<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    }
}
