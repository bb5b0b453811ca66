/*
 * These tests drive AudioPlayer and AudioPlayerNative over FilterGraph. Silent WAV files are
 * written to temporary paths and played inside a Form's message loop, which the first player event
 * or a 30-second timer ends. Positions and volume are also checked.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DirectShow;
using Win32Helper;
using Xunit;

public unsafe class AudioPlayerTests
{
  // A 16-bit stereo 44.1 kHz PCM WAV file of silence, 176400 bytes a second.
  static string Wav(int size)
  {
    string path=Path.GetTempFileName();
    using(BinaryWriter w=new BinaryWriter(File.Create(path)))
    {
      w.Write("RIFF....WAVEfmt ".ToCharArray());
      // The seven ints finish a 44-byte header, putting the byte rate at offset 28 and the data
      // size at 40, the two fields RenderFile reads.
      foreach(int field in new[]{16,0x20001,44100,176400,0x100004,0x61746164,size})
        w.Write(field);
      w.Write(new byte[size]);
    }
    return path;
  }

  // Plays the file in a running Form and gives the event that arrives.
  static PlayerEventType? Play(string file,long duration)
  {
    Form form=new Form();
    PlayerEventType? result=null;
    using(Timer timeout=new Timer{Interval=30000,Enabled=true})
    using(AudioPlayer player=new AudioPlayer(form.Handle))
    {
      player.PlayerEvent+=e=>{ result=e; form.Close(); };
      timeout.Tick+=delegate{ form.Close(); };
      player.Open(file);
      Assert.Equal(duration,player.GetDuration());
      player.Play();
      Application.Run(form);
    }
    return result;
  }

  [Fact]
  public void PlayingToTheEndRaisesComplete()
  {
    // 35280 bytes at 176400 a second last 0.2 s, which is 2000000 units of 100 ns.
    Assert.Equal(PlayerEventType.Complete,Play(Wav(35280),2000000));
  }

  [Fact]
  public void PlayingAMissingFileRaisesError()
  {
    // RenderFile catches the missing file and leaves Duration at 0, so Run posts its abort code at
    // once.
    Assert.Equal(PlayerEventType.Error,Play("missing.wav",0));
  }

  [Fact]
  public void PausedPositionIsSetAndReset()
  {
    // The form's loop never runs, and after Pause the clock is stopped, so the position that is
    // set reads back exactly with no elapsed time added.
    using(AudioPlayer player=new AudioPlayer(new Form().Handle))
    {
      player.Open(Wav(176400));
      player.Play();
      player.Pause();
      player.SetPosition(3000000);
      Assert.Equal(3000000,player.GetPosition());
      player.Reset();
      Assert.Equal(0,player.GetPosition());
    }
  }

  [Fact]
  public void MuteSilencesAndUnmuteRestoresTheVolume()
  {
    CAudioPlayer* player=AudioPlayerNative.Construct((CAudioPlayer*)AudioPlayerNative.Allocate(28));
    FilterGraph graph=(FilterGraph)player->Graph.Target;
    AudioPlayerNative.SetVolume(player,-1500);
    AudioPlayerNative.SetMute(player,true);
    Assert.Equal(-10000,graph.Volume);
    AudioPlayerNative.SetMute(player,false);
    Assert.Equal(-1500,graph.Volume);
  }
}
