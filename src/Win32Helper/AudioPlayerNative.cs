/*
 * These calls work on a CAudioPlayer kept in unmanaged memory. Allocate reserves the block,
 * Construct stores a GCHandle to a new FilterGraph in it, and every other call fetches that graph
 * through the handle and forwards to it. Construct must run before any other call, and Initialize
 * names the window that event notices are posted to.
 */
using System;
using System.Runtime.InteropServices;
using DirectShow;

namespace Win32Helper
{
  // The native player, built in place in AudioPlayer's block; it holds its graph by a GCHandle.
  public struct CAudioPlayer
  {
    /// <summary>
    /// The handle keeps the graph alive while only unmanaged memory refers to it.
    /// </summary>
    public GCHandle Graph;
    public int Volume;
  }

  public static unsafe class AudioPlayerNative
  {
    delegate void GraphEventCallback(int lEvCode,int lParam1,int lParam2);

    static FilterGraph Graph(CAudioPlayer* player) => (FilterGraph)player->Graph.Target;

    public static void* Allocate(int size) => (void*)Marshal.AllocHGlobal(size);

    public static void Free(void* memory) => Marshal.FreeHGlobal((IntPtr)memory);

    public static CAudioPlayer* Construct(CAudioPlayer* memory)
    {
      memory->Graph=GCHandle.Alloc(new FilterGraph());
      memory->Volume=0;
      return memory;
    }

    public static void Initialize(CAudioPlayer* player,int hwnd,int msg) => Graph(player).SetNotifyWindow((IntPtr)hwnd,msg);

    public static void Open(CAudioPlayer* player,string fileName) => Graph(player).RenderFile(fileName);

    public static void Play(CAudioPlayer* player) => Graph(player).Run();

    public static void Stop(CAudioPlayer* player) => Graph(player).Stop();

    public static void Pause(CAudioPlayer* player) => Graph(player).Pause();

    public static void Reset(CAudioPlayer* player)
    {
      // Stopping first keeps playback stopped, because the graph's position setter resumes a
      // running clock.
      Graph(player).Stop();
      Graph(player).CurrentPosition=0;
    }

    public static void SetVolume(CAudioPlayer* player,int volume)
    {
      player->Volume=volume;
      Graph(player).Volume=volume;
    }

    /// <summary>
    /// Muting writes only the graph, and the stored Volume lets unmute restore it, so
    /// SetVolume(-1500) followed by mute and unmute gives -10000 and then -1500.
    /// </summary>
    public static void SetMute(CAudioPlayer* player,bool ismute) => Graph(player).Volume=ismute?-10000:player->Volume;

    public static long GetDuration(CAudioPlayer* player) => Graph(player).Duration;

    public static void SetPosition(CAudioPlayer* player,long position) => Graph(player).CurrentPosition=position;

    public static long GetPosition(CAudioPlayer* player) => Graph(player).CurrentPosition;

    public static void ProcessEvents(CAudioPlayer* player,IntPtr callback)
    {
      // Mono gives back the delegate that made the pointer, whatever type is asked for.
      Delegate handler=Marshal.GetDelegateForFunctionPointer(callback,typeof(GraphEventCallback));
      // GetEvent returns false once its queue is empty, so each call drains every queued event.
      while(Graph(player).GetEvent(out int code,out int param1,out int param2))
        handler.DynamicInvoke(code,param1,param2);
    }
  }
}
