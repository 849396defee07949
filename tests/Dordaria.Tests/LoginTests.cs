using System.Text.Json;
using Dordaria.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Dordaria.Tests
{
    // The title's login and register (LoginManager); the checks run within the 5 s before Timeoutcpt leaves the title.
    [Collection("Game")]
    public class LoginTests
    {
        [Theory]
        [InlineData("wrong", "密码错误")]
        [InlineData(null, "没有该用户")]
        public void FailedLoginShowsWhyAndStaysOnTheTitle(string password, string message)
        {
            var user = Menu.NewUser("bad");
            Game.Begin();
            // Only the wrong-password case registers; the other logs in with "pw" as an id the
            // server never had.
            if (password != null)
                Game.Do($"type NewUserId {user}", "type NewPassword pw", "type RepeatPassword pw", "click Register");
            Game.Do($"type UserId {user}", $"type Password {password ?? "pw"}", "click Login");
            Assert.Contains($"LoginMessage \"{message}\"", Menu.Screen);
            Assert.Equal("title", Game.Scene);
        }

        [Fact]
        public void RegisteringATakenIdIsRefused()
        {
            var user = Menu.NewUser("taken");
            Game.Begin();
            Game.Do($"type NewUserId {user}", "type NewPassword pw", "type RepeatPassword pw", "click Register");
            Assert.Contains("RegisterMessage \"注册成功\"", Menu.Screen);
            // NewUserId still holds the id, so only the passwords change and the second Register
            // asks for the same id.
            Game.Do("type NewPassword other", "type RepeatPassword other", "click Register");
            Assert.Contains("RegisterMessage \"用户名已存在\"", Menu.Screen);
            // Api.User logs in with "pw", so getting an object back shows the refused register
            // kept the first account.
            Assert.Equal(JsonValueKind.Object, Api.User(user).ValueKind); // the first password still logs in
        }

        [Fact]
        public void WithTheServerGoneRegisteringSaysSoAndEndsItsLoading()
        {
            Game.Begin();
            // LocalServer is restored before the asserts, but the message was already set while
            // the address was wrong.
            Game.WithoutServer(() => Game.Do("type NewUserId nobody", "type NewPassword pw", "type RepeatPassword pw", "click Register"));
            Assert.Contains("RegisterMessage \"无法连接服务器\"", Menu.Screen);
            Assert.DoesNotContain("新用户注册", Menu.Screen);
        }

        [Fact]
        public void MismatchedRepeatedPasswordIsRefused()
        {
            var user = Menu.NewUser("mism");
            Game.Begin();
            // "pq" differs from "pw", so the form refuses the register before it sends anything.
            Game.Do($"type NewUserId {user}", "type NewPassword pw", "type RepeatPassword pq", "click Register");
            Assert.Contains("RegisterMessage \"两次密码不一致\"", Menu.Screen);
            // The server answers no_user, so the refused register created no account.
            Assert.Equal("no_user", Api.Get($"/user/login.json?user_id={user}&password=pw").GetProperty("error").GetString());
        }

        // The next start fills in the saved account, and with auto login its password too; only auto login keeps the
        // password in the saved preferences.
        [Theory]
        [InlineData("SaveAccount", "")]
        [InlineData("AutoLogin", "pw")]
        public void TheNextStartFillsInTheSavedAccount(string toggle, string password)
        {
            var user = Menu.NewUser("save");
            Game.Begin();
            // The folder is kept so that the restart below can reuse the same save.
            var save = Player.PersistentDataPath;
            // The toggle is set before the login so that the login saves according to it.
            Game.Do($"click {toggle}");
            Game.Login(user);
            Assert.True(Game.Reach("mainscene"));
            // With SaveAccount the stored password is empty, and with AutoLogin it is "pw".
            Assert.Equal(password, PlayerPrefs.GetString("Saved_Passport", ""));

            // Game.Begin is not used here because it would make a new save folder.
            Player.Reset();
            Player.PersistentDataPath = save;
            SceneManager.LoadScene("title");
            Player.Step();
            // Half a second lets the title fill in its fields from the save.
            Player.Run(0.5f);
            var screen = Menu.Screen;
            // Multiline anchors make the whole line match, so in the SaveAccount case the password
            // field must be exactly empty.
            Assert.Matches($"(?m)^ *UserId \"{user}\"$", screen);
            Assert.Matches($"(?m)^ *Password \"{password}\"$", screen);
        }

        // With auto login on, the next start (local mode until a login) logs the saved account in by itself: the main
        // menu lists the player's quests from the server.
        [Fact]
        public void AutoLoginLogsTheSavedAccountInAtTheNextStart()
        {
            Game.Begin();
            var save = Player.PersistentDataPath;
            Game.Do("click AutoLogin");
            Game.Login(Menu.NewUser("auto"));
            Assert.True(Game.Reach("mainscene"));

            Player.Reset();
            Player.PersistentDataPath = save;
            // Set as Begin sets it, so reaching the main menu below can only come from the auto
            // login, since nothing is typed.
            GlobalConstants.LocalMode = true;
            SceneManager.LoadScene("title");
            Player.Step();
            Assert.True(Game.Reach("mainscene"));
            // Loaded waits until the gold text is filled before the Quest menu is opened.
            Menu.Loaded();
            Game.Do("click Quest");
            Assert.Contains("title \"赢得1场对战\"", Menu.Screen);
        }
    }
}
