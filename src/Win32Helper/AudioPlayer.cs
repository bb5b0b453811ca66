/*
 * Wraps a native audio player object in a managed window subclass. The constructor allocates and
 * constructs the native object, gives it the window handle and message number 0x8001, then
 * subclasses that window. When 0x8001 arrives, WndProc has the native side process pending events
 * through a function pointer to GraphEventCallback, which maps event codes to PlayerEventType
 * values and raises PlayerEvent. Playback and volume calls forward directly to the native object,
 * and Dispose stops and frees it.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Win32Helper
{
  public enum PlayerEventType
  {
    Complete,
    Error
  }
  public delegate void DelegateAudioPlayer(PlayerEventType eventType);

  public partial class AudioPlayer : System.Windows.Forms.NativeWindow,IDisposable
  {
    private unsafe CAudioPlayer* m_pAudioPlayer;
    private uint GraphEvent;

    delegate void GraphEventDelegate(int lEvCode,int lParam1,int lParam2);
    /// <summary>
    /// Kept in a field so the delegate stays reachable while native code holds m_graphCallback;
    /// otherwise the garbage collector could reclaim it.
    /// </summary>
    private GraphEventDelegate m_graphEventDelegate;
    private IntPtr m_graphCallback;
    public event DelegateAudioPlayer PlayerEvent;

    private unsafe void ProcessGraphEvent()
    {
      AudioPlayerNative.ProcessEvents(m_pAudioPlayer,m_graphCallback);
    }

    private unsafe void GraphEventCallback(int lEvCode,int lParam1,int lParam2)
    {
      Console.WriteLine("callback event from graph:");
      Console.WriteLine(lEvCode);
      // Only codes 1, 3 and 0x45 raise PlayerEvent; any other code is logged and ignored.
      switch(lEvCode)
      { case 1:// EC_COMPLETE:
        OnPlayerEvent(PlayerEventType.Complete);
        break;
        case 3: //EC_ERRORABORT:
        case 0x45: //EC_ERRORABORTEX:
        OnPlayerEvent(PlayerEventType.Error);
        break;
      }
    }
		
    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
      // 0x8001 is the number passed to Initialize, so it is consumed here rather than passed to
      // the default handler.
      if(m.Msg==0x8001)
      {
        ProcessGraphEvent();
        return;
      }
      else
        base.WndProc (ref m);
    }

    public unsafe AudioPlayer(IntPtr handle)
    {
      CAudioPlayer* memory = (CAudioPlayer*)AudioPlayerNative.Allocate(28);
      bool constructed = false;
      CAudioPlayer* player;
      // If Construct throws, constructed stays false and the finally block frees the raw memory
      // before the exception propagates.
      try
      {
        if(memory!=null)
          player = AudioPlayerNative.Construct(memory);
        else
          player = null;
        constructed = true;
      }
      finally
      {
        if(!constructed)
          AudioPlayerNative.Free(memory);
      }
      m_pAudioPlayer = player;
      AudioPlayerNative.Initialize(m_pAudioPlayer,handle.ToInt32(),/*WM_GRAPHEVENT*/0x8001);
      // Subclassing the window lets WndProc see the 0x8001 messages for that handle.
      AssignHandle(handle);
      SetupGraphEventCallback();
    }

    private void SetupGraphEventCallback()
    {
      m_graphEventDelegate = new GraphEventDelegate(GraphEventCallback);
      m_graphCallback = Marshal.GetFunctionPointerForDelegate(m_graphEventDelegate);
    }

    public unsafe void Open(string fileName)
    {
      AudioPlayerNative.Open(m_pAudioPlayer,fileName);
    }

    public unsafe void Play()
    {
      AudioPlayerNative.Play(m_pAudioPlayer);
    }

    public unsafe void Stop()
    {
      AudioPlayerNative.Stop(m_pAudioPlayer);
    }

    public unsafe void Pause()
    {
      AudioPlayerNative.Pause(m_pAudioPlayer);
    }

    public unsafe void Reset()
    {
      AudioPlayerNative.Reset(m_pAudioPlayer);
    }

    public unsafe void SetVolume(int volume)
    {
      AudioPlayerNative.SetVolume(m_pAudioPlayer,volume);
    }

    public unsafe void SetMute([MarshalAs(UnmanagedType.U1)] bool ismute)
    {
      AudioPlayerNative.SetMute(m_pAudioPlayer,ismute);
    }

    public unsafe long GetDuration()
    {
      return AudioPlayerNative.GetDuration(m_pAudioPlayer);
    }

    public unsafe void SetPosition(long position)
    {
      AudioPlayerNative.SetPosition(m_pAudioPlayer,position);
    }

    public unsafe long GetPosition()
    {
      return AudioPlayerNative.GetPosition(m_pAudioPlayer);
    }

    public void OnPlayerEvent(PlayerEventType eventType)
    {
      // With no subscribers the event is dropped.
      if(PlayerEvent!=null)
        PlayerEvent(eventType);
    }

    private void DestroyPlayer()
    {
      ReleasePlayer();
    }

    private unsafe void ReleasePlayer()
    {
      // Nulling the pointer afterwards makes repeated calls do nothing. Playback is stopped before
      // the graph and then the object are freed.
      if(m_pAudioPlayer!=null)
      {
        AudioPlayerNative.Stop(m_pAudioPlayer);
        m_pAudioPlayer->Graph.Free();
        AudioPlayerNative.Free(m_pAudioPlayer);
        m_pAudioPlayer = null;
      }
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Both branches end in ReleasePlayer.
      if(!disposing)
      {
        ReleasePlayer();
      }
      else
        DestroyPlayer();
    }

    public void Dispose()
    {
      Dispose(true);
      // Cleanup already ran, so finalization is skipped.
      GC.SuppressFinalize(this);
    }
  }
}
