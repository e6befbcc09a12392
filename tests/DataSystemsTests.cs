using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DataSystemsTests : GameTest
    {
        /// <summary>
        /// Every system here is built on first GetInstance, so shutting them down makes each test
        /// read its lists again, after any UseResources it calls.
        /// </summary>
        public DataSystemsTests()
        {
            ColorSystem.ShutDown();
            AudioSystem.ShutDown();
            AudioAssets.instance = null;
            SpritesCollection.ShutDown();
            Diary.System.ShutDown();
        }

        [Fact]
        public void ColorSystemAnswersNamedColoursFromTheColorList()
        {
            Assert.Equal(new Color32(0xE7, 0xA6, 0x3F, 0xFF), (Color32)ColorSystem.OrangeColor);
            Assert.Equal(Color.white, ColorSystem.WhiteColor);
            Assert.Equal(new Color32(0x9B, 0x59, 0xB6, 0xFF), (Color32)ColorSystem.GetInstance().GetColor("purple"));
        }

        [Fact]
        public void ABadColourLogsAnErrorAndIsStillAdded()
        {
            // This must come before the first GetInstance, because the list is read when the
            // instance is built.
            UseResources("BadColorList");
            var colours = ColorSystem.GetInstance();
            Assert.True(Log.Has(LogType.Error, "Not correct color html"));
            // A colour that fails to parse is still stored, as the default Color (all zero), and
            // the rest of the list still loads.
            Assert.Equal(new Color(), colours.GetColor("broken"));
            Assert.Equal(Color.red, colours.GetColor("red"));
        }

        [Fact]
        public void AudioSystemMapsActorAndSoundTypeToItsClip()
        {
            var audio = AudioSystem.GetInstance();
            Assert.Equal("player_attack", audio.Clip("Player", SoundType.Attack.ToString()).name);
            Assert.Equal("click", audio.Clip("MouseClick").name);
            // An actor that has no clip for a sound type answers null rather than throwing.
            Assert.Null(audio.Clip("Player", SoundType.Tame.ToString()));
            Assert.Null(audio.Clip("Nobody", SoundType.Attack.ToString()));
            Assert.Null(audio.Clip("NoSuchSound"));
        }

        [Fact]
        public void AnActorSoundWithoutAClipLogsAnError()
        {
            UseResources("ClipMissing");
            Assert.Null(AudioSystem.GetInstance().Clip("Wolf", SoundType.Idle.ToString()));
            // The clip's name is the lowercase actor and the sound joined by an underscore: Wolf
            // and Idle look for wolf_idle.
            Assert.True(Log.Has(LogType.Error, "Can't find audio clip wolf_idle"));
        }

        [Fact]
        public void SpritesCollectionResolvesAnIdToTheSpriteAtItsPath()
        {
            Assert.Equal("wood", SpritesCollection.GetInstance().GetSprite("res_wood").name);
            // Unlike the audio lookup, an unknown sprite id throws instead of answering null.
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => SpritesCollection.GetInstance().GetSprite("none"));
        }

        [Fact]
        public void DiaryGivesTheTextsOfAnEntry()
        {
            Assert.Equal(new[] { "diary_1_1", "diary_1_2" }, Diary.System.GetInstance().GetProperties(1).texts);
            Assert.Equal(new[] { "diary_2_1" }, Diary.System.GetInstance().GetProperties(2).texts);
        }

        [Fact]
        public void TheMainMenuSceneFollowsTheHoliday()
        {
            Holiday now = Calendar.Current();
            // Current is a set of flags, and each flag agrees with its own date check.
            Assert.Equal(Calendar.Christmas(), (now & Holiday.Christmas) != 0);
            Assert.Equal(Calendar.Halloween(), (now & Holiday.Halloween) != 0);
            // Christmas is checked first, but the two never hold at once (see the last assert), so
            // the order decides nothing.
            string expected = Calendar.Christmas() ? "MainMenuChristmas" : Calendar.Halloween() ? "MainMenuHalloween" : "MainMenu";
            Assert.Equal(expected, Scenes.MainMenu);
            Assert.False(Calendar.Christmas() && Calendar.Halloween());
        }
    }
}
