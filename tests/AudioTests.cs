/*
 * Drives AudioManager through simulated seconds with Host.Run and checks the scene's named
 * AudioSources. It covers the handover from intro to loop, fades on pause and resume, choosing
 * music by object, index or name, and the pooled sound sources. Each test starts from Game.Load,
 * so the music is already playing.
 */
using UnityEngine;
using Xunit;

public class AudioTests
{
    static AudioSource Source(string name) => Game.Get<AudioSource>(name);

    [Fact]
    public void StartMusicPlaysItsIntroThenItsLoop()
    {
        Game.Load();
        // At 3.9 s the loop is still at time 0, and by 4.1 s it has advanced, so the intro hands
        // over within that window.
        Host.Run(3.9f);
        Assert.True(Source("MusicIntro").isPlaying);
        Assert.Equal(0, Source("MusicLoop").time);
        Host.Run(0.2f);
        Assert.False(Source("MusicIntro").isPlaying);
        Assert.True(Source("MusicLoop").time > 0);
    }

    [Fact]
    public void PauseFadesOutAndPlayResumesTheIntroWhereItStopped()
    {
        Game.Load();
        var audio = AudioManager.Instance;
        Host.Run(1);
        audio.PauseMusic();
        Host.Run(0.1f);
        Assert.Equal(AudioManager.MusicState.Fade, audio.musicState);
        Assert.InRange(audio.currentMusicVolume, 0.01f, 0.99f);
        Host.Run(0.3f);
        Assert.Equal(AudioManager.MusicState.Paused, audio.musicState);
        Assert.Equal(0, Source("MusicIntro").volume);
        float pausedAt = Source("MusicIntro").time;
        Host.Run(1);
        audio.PlayMusic();
        Host.Run(0.4f);
        Assert.Equal(AudioManager.MusicState.Playing, audio.musicState);
        Assert.Equal(1, Source("MusicIntro").volume);
        // The intro's time grows by the full 0.4 s after PlayMusic, so playback picks up at once
        // from the paused point while the volume rises.
        Assert.Equal(pausedAt + 0.4f, Source("MusicIntro").time, 2);
        // The intro is now at pausedAt + 0.4, leaving 4 - pausedAt - 0.4 s before the 4-second
        // handover; running 0.1 s longer than that puts the loop past its start.
        Host.Run(4 - pausedAt - 0.3f);
        Assert.True(Source("MusicLoop").time > 0);
        audio.StopMusic();
        Host.Run(0.4f);
        Assert.Equal(AudioManager.MusicState.Stopped, audio.musicState);
        Assert.False(Source("MusicLoop").isPlaying);
    }

    [Fact]
    public void MusicSelectedAfterAPauseOrAStopWhilePausedPlaysAtTheTargetVolume()
    {
        Game.Load();
        var audio = AudioManager.Instance;
        // Builds a CustomMusic whose _loopAudio is a one-second mono clip: 8000 samples at 8000
        // Hz.
        var storm = Scene.Set(ScriptableObject.CreateInstance<CustomMusic>(), "_loopAudio", AudioClip.Create("Storm", 8000, 1, 8000, false));
        audio.PauseMusic();
        Host.Run(0.4f);
        // Music chosen while paused must still reach volume 1 and not stay at the paused 0.
        audio.PlaySelectedMusic(storm);
        Host.Run(0.4f);
        Assert.True(Source("MusicLoop").isPlaying);
        Assert.Equal(1, Source("MusicLoop").volume);
        audio.PauseMusic();
        Host.Run(0.4f);
        audio.StopMusic();
        audio.PlaySelectedMusic(0);
        Host.Step();
        Assert.True(Source("MusicIntro").isPlaying);
        Assert.Equal(1, Source("MusicIntro").volume);
    }

    [Fact]
    public void TheSameMusicOrAnUnknownOneOnlyWarns()
    {
        var log = Game.Load();
        var audio = AudioManager.Instance;
        // Index 0 and "Meadow" name the music already playing, while index 3 and "Storm" match
        // nothing. Each of the four calls logs one warning, MeadowIntro is not restarted and the
        // state stays Playing.
        audio.PlaySelectedMusic(0);
        audio.PlaySelectedMusic("Meadow");
        audio.PlaySelectedMusic(3);
        audio.PlaySelectedMusic("Storm");
        Host.Step();
        Assert.Equal(4, Game.Count(log, "Warning: "));
        Assert.Equal(1, Game.Count(log, "play MeadowIntro"));
        Assert.Equal(AudioManager.MusicState.Playing, audio.musicState);
    }

    [Fact]
    public void SoundsCycleThroughThePoolAtTheirVolumeTimesSoundsVolume()
    {
        Game.Load();
        var audio = AudioManager.Instance;
        audio.SetSoundsVolume(0.8f);
        // The eight footsteps take CustomSound_00 to _07 in turn, so PlaySound(1) wraps round to
        // _00 and gives it the Boing clip.
        for (int i = 0; i < 8; i++)
            audio.PlaySound("Footstep");
        Host.Step();
        audio.PlaySound(1);
        for (int i = 0; i < 8; i++)
            Assert.Equal(i == 0 ? "Boing" : "Footstep", Source($"CustomSound_0{i}").clip.name);
        // Footstep volumes fall between 0.6 and 0.8 and are multiplied by the sounds volume of
        // 0.8, giving 0.48 to 0.64.
        for (int i = 1; i < 8; i++)
            Assert.InRange(Source($"CustomSound_0{i}").volume, 0.6f * 0.8f, 0.8f * 0.8f);
        Assert.Equal(0.8f, Source("CustomSound_00").volume, 3);
        audio.SetSoundsVolume(0.5f);
        Assert.Equal(0.5f, Source("CustomSound_00").volume, 3);
        audio.SetSoundsVolume(1);
        Assert.Equal(1, Source("CustomSound_00").volume, 3);
    }

    [Fact]
    public void ALoopingSoundStopsAfterItsLoopTimeAndASoundWithoutClipOnlyWarns()
    {
        var log = Game.Load();
        // A looping sound with a loop time of 2.5 s is still playing at 2.4 s and has stopped by
        // 2.6 s.
        var loop = Scene.Set(ScriptableObject.CreateInstance<CustomSound>(), "_audio", AudioClip.Create("Wind", 8000, 1, 8000, false), "_loop", true);
        AudioManager.Instance.PlaySound(loop, 2.5f);
        Host.Run(2.4f);
        Assert.True(Source("CustomSound_00").isPlaying);
        Host.Run(0.2f);
        Assert.False(Source("CustomSound_00").isPlaying);
        // A sound with no clip only warns, so _01, the next pooled source, never logs a play.
        AudioManager.Instance.PlaySound(ScriptableObject.CreateInstance<CustomSound>());
        Assert.Equal(1, Game.Count(log, "Warning: Missing sound clip"));
        Assert.Equal(0, Game.Count(log, "CustomSound_01: play"));
    }
}
