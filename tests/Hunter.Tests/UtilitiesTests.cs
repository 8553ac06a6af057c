using System.Collections.Generic;
using System.IO;
using Galletor.Hunter;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Systemsetting;
using Galletor.Hunter.View.Common;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>
    /// The utilities that the jobs rest on, as the client's start (M6Main) joins them: the sensitive-word table that
    /// the chat line goes through, the game clock (TimeManager's alarms and ticks) and the Timer, on the engine's clock.
    /// </summary>
    [Collection("Player")]
    public class UtilitiesTests
    {
        /// <summary>
        /// An empty behaviour used as the start type when a test needs only the engine clock and a
        /// scene root, not the client or a server.
        /// </summary>
        private class Root : MonoBehaviour
        {
        }

        /// <summary>
        /// Sums every delta it is handed, so the test can compare the total with the number of
        /// frames played.
        /// </summary>
        private class Ticker : ITick
        {
            public float Total;
            public void Tick(float deltatime) { Total += deltatime; }
        }

        /// <summary>
        /// The caller owns the returned server and must call Stop on it; the player is returned for
        /// tests that drive frames.
        /// </summary>
        private static Player startClient(out StandInServer server)
        {
            server = StandInServer.StartForClient();
            // A fresh folder under the temp path for each call, so one test's saved client data
            // cannot leak into another.
            string data = Path.Combine(Path.GetTempPath(), "hunter-utilities-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            // Runs GameSession's static initialization now rather than on first use. If it sets
            // the platform, it then cannot overwrite the value assigned on the next line.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GameSession).TypeHandle); // it keeps the configured platform
            UpgradeConfig.PlatForm = "DEFAULT"; // as GameSession: the platform login is one per process
            return new Player(typeof(M6Main), data);
        }

        [Fact]
        public void StartLoadsTheSensitiveWordsThatMaskAChatLine()
        {
            StandInServer server;
            // Only the server is kept; this test reads LanguageSystem's table directly and needs
            // no frames.
            startClient(out server);
            try
            {
                // The sentence has two words from the table. Each is replaced by asterisks of the
                // same length, and the rest of the line is unchanged.
                Assert.Equal("你才是**，别用**", LanguageSystem.Instance.FilterSensitive("你才是傻逼，别用外挂"));
                Assert.Equal("一起打怪吧", LanguageSystem.Instance.FilterSensitive("一起打怪吧"));
                // GetSensitiveString returns the matched table word from the input, and an empty
                // string when nothing in the input matches.
                Assert.Equal("官方客服", LanguageSystem.Instance.GetSensitiveString("我是官方客服"));
                Assert.Equal(string.Empty, LanguageSystem.Instance.GetSensitiveString("猎人"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void GameClockRingsAlarmsWhenTheirTimeComesAndTicksEachFrame()
        {
            StandInServer server;
            Player player = startClient(out server);
            try
            {
                // The server's time, as FilterController takes it from each answer's "ct"; a skew within the
                // tolerance is kept, a larger one taken.
                TimeManager.SyncServerTime(1700000000);
                // The server clock is the synced base plus the game time elapsed since sync.
                Assert.Equal(1700000000 + TimeManager.NowGame, TimeManager.NowServer);
                // A skew of exactly TolerantTime still counts as within tolerance, so the earlier
                // base is kept.
                TimeManager.SyncServerTime(TimeManager.NowServer + TimeManager.TolerantTime);
                Assert.Equal(1700000000 + TimeManager.NowGame, TimeManager.NowServer);

                var rung = new List<string>();
                var ticker = new Ticker();
                TimeManager.Instance.RegisterTick(ticker);
                long now = TimeManager.NowServerMs;
                // Registered later-time first, so the ringing order below shows alarms fire by due
                // time, not by registration order.
                TimeManager.Instance.RegisterAlarm(new Alarm(now + 2000, () => rung.Add("late")));
                TimeManager.Instance.RegisterAlarm(new Alarm(now + 1000, () => rung.Add("early")));
                var dropped = new Alarm(now + 1500, () => rung.Add("dropped"));
                TimeManager.Instance.RegisterAlarm(dropped);
                // An alarm removed before its time never rings, so "dropped" must not appear in
                // the list.
                TimeManager.Instance.UnRegisterAlarm(dropped);

                player.Frames(15);   // half a second
                Assert.Empty(rung);
                player.Frames(30);   // one and a half
                Assert.Equal(new[] { "early" }, rung);
                player.Frames(30);   // two and a half
                Assert.Equal(new[] { "early", "late" }, rung);
                // 15 + 30 + 30 = 75 frames were played, so the ticker saw 75 steps, allowing for
                // float rounding.
                Assert.InRange(ticker.Total, 75 * Time.Step - 0.001f, 75 * Time.Step + 0.001f);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TimerFiresOnTheEngineClockUpToItsRepeatCount()
        {
            var player = new Player(typeof(Root));
            var fired = new List<float>();
            var timer = new Timer(1f, t => fired.Add(Time.time), 2);
            // exec is called every frame before Start, and these 30 calls must not fire.
            for (int i = 0; i < 30; i++) { player.Frames(1); timer.exec(Time.time); }
            Assert.Empty(fired);   // not started

            float started = Time.time;
            timer.Start();
            // 150 frames is about five seconds by the test's own frame count. The repeat count of
            // 2 caps the firings at two.
            for (int i = 0; i < 150; i++) { player.Frames(1); timer.exec(Time.time); }
            Assert.Equal(2, fired.Count);
            Assert.Equal(2, timer.currentCount);
            Assert.InRange(fired[0] - started, 1f, 1f + 2 * Time.Step);   // a second after Start, not after the constructor
            Assert.InRange(fired[1] - fired[0], 1f, 1f + 2 * Time.Step);
        }

        /// <summary>
        /// Reads the number an ImgStrView shows. Slots under "Num" are named "0", "1" and so on.
        /// Each slot contributes the names of its active children, so a slot with only child "3"
        /// active reads as 3.
        /// </summary>
        private static string shown(ImgStrView view)
        {
            Transform num = view.transform.Find("Num");
            string text = "";
            for (int i = 0; i < num.childCount; i++)
            {
                Transform digit = num.Find(i.ToString());
                for (int j = 0; j < digit.childCount; j++)
                {
                    if (digit.GetChild(j).gameObject.activeSelf) text += digit.GetChild(j).name;
                }
            }
            return text;
        }

        [Fact]
        public void ImageNumberShowsItsDigitsAndRollsToANewValueOfTheSameLength()
        {
            var player = new Player(typeof(Root));
            var digits = new GameObject("digit", typeof(RectTransform));
            // The digit prefab needs one child for each digit, named 0 to 9, which is what shown
            // reads back.
            for (int i = 0; i < 10; i++) new GameObject(i.ToString(), typeof(RectTransform)).transform.SetParent(digits.transform);
            var view = new GameObject("power", typeof(RectTransform)).AddComponent<ImgStrView>();
            view.transform.SetParent(player.Root.transform);
            view.unitPrefab = digits;

            // With false the value is shown without the roll.
            view.SetValue(305, false);
            Assert.Equal("305", shown(view));

            view.SetValue(318);      // same length: rolls over a second of the engine clock
            player.Frames(3);
            // Three frames into a roll of about a second, the digits are still moving.
            Assert.NotEqual("318", shown(view));
            player.Frames(40);
            Assert.Equal("318", shown(view));
            // The value property holds the number as a string.
            Assert.Equal("318", view.value);

            view.SetValue(1024);     // another length: shown at once (the old number goes at the end of the frame)
            player.Frames(1);
            Assert.Equal("1024", shown(view));
        }

        [Fact]
        public void SpriteSheetEffectPlaysOnceOnTheEngineClockAndFollowsTheEffectsSwitch()
        {
            StandInServer server;
            Player player = startClient(out server);
            try
            {
                var button = new GameObject("button", typeof(RectTransform));
                button.transform.SetParent(player.Root.transform);
                UIUVEffectItem once = button.AddComponent<UIUVEffectItem>();
                // A 4 by 4 sheet of 16 pictures at 15 a second. The two trailing true arguments
                // make this effect play once and then remove itself.
                once.SetConfig(new Texture2D(256, 256), 4, 4, Vector3.one, 16, 15, true, true);
                Assert.Null(button.transform.Find("UIEffect"));
                player.Frames(2);    // shown at the next frame: the first of the 4x4 sheet
                Transform effect = button.transform.Find("UIEffect");
                Assert.True(effect.gameObject.activeSelf);
                // UV origin is bottom left, so the first, top-left cell starts at y 0.75 with a
                // quarter of the width and height.
                Assert.Equal(new Rect(0, 0.75f, 0.25f, 0.25f), effect.GetComponent<RawImage>().uvRect);

                player.Frames(20);   // 15 pictures a second: two thirds through the sheet
                Assert.NotNull(button.transform.Find("UIEffect"));
                // 42 frames have passed, more than the 16/15 of a second that 16 pictures take.
                player.Frames(20);   // the 16th picture passed: gone
                Assert.Null(button.transform.Find("UIEffect"));

                var other = new GameObject("other", typeof(RectTransform));
                other.transform.SetParent(player.Root.transform);
                // Without the trailing flags this effect stays after the sheet ends, so the switch
                // can be tested on it.
                other.AddComponent<UIUVEffectItem>().SetConfig(new Texture2D(256, 256), 4, 4, Vector3.one, 16, 15);
                player.Frames(2);
                SystemSettingModel.Instance.effectImgSwitch = false;
                // Changing the setting hides or shows the effect at once, with no frame in
                // between.
                Assert.False(other.transform.Find("UIEffect").gameObject.activeSelf);
                SystemSettingModel.Instance.effectImgSwitch = true;
                Assert.True(other.transform.Find("UIEffect").gameObject.activeSelf);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
