// Stand-in for DirectShow's filter graph, which these machines lack: only what the native player
// calls. It renders PCM WAV files alone and plays them silently against a clock, in 100 ns units.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace DirectShow
{
  public class FilterGraph
  {
    // Mono has no user32 PostMessage; its System.Windows.Forms has its own.
    static readonly Assembly forms=typeof(Form).Assembly;
    static readonly Type msgType=forms.GetType("System.Windows.Forms.Msg");
    static readonly MethodInfo postMessage=forms.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage",
      BindingFlags.Static|BindingFlags.NonPublic,null,new[]{typeof(IntPtr),msgType,typeof(IntPtr),typeof(IntPtr)},null);

    public int Volume;
    public long Duration;
    long position;
    IntPtr window;
    int message;
    Stopwatch clock=new Stopwatch();
    Timer end=new Timer();
    Queue<int> events=new Queue<int>();

    public FilterGraph() => end.Tick+=delegate { Stop(); position=Duration; Notify(1); };//EC_COMPLETE

    public void SetNotifyWindow(IntPtr hwnd,int msg) => (window,message)=(hwnd,msg);

    public void RenderFile(string fileName)
    {
      Stop();
      position=Duration=0;
      try
      {
        // A PCM WAV file's header gives the byte rate at 28 and the data size at 40.
        byte[] b=File.ReadAllBytes(fileName);
        if(Encoding.ASCII.GetString(b,0,4)=="RIFF"&&Encoding.ASCII.GetString(b,8,4)=="WAVE")
          Duration=BitConverter.ToUInt32(b,40)*10000000L/BitConverter.ToInt32(b,28);
      }
      catch
      {
        // A missing or short file renders nothing.
      }
    }

    public void Run()
    {
      if(Duration==0)
      {
        Notify(3);//EC_ERRORABORT
        return;
      }
      position=CurrentPosition;
      clock.Restart();
      end.Interval=Math.Max(1,(int)((Duration-position)/10000));
      end.Start();
    }

    public void Pause() => Stop();

    public void Stop()
    {
      position=CurrentPosition;
      clock.Reset();
      end.Stop();
    }

    public long CurrentPosition
    {
      get => Math.Min(position+clock.Elapsed.Ticks,Duration);
      set
      {
        bool running=clock.IsRunning;
        Stop();
        position=value;
        if(running)
          Run();
      }
    }

    public bool GetEvent(out int code,out int param1,out int param2)
    {
      param1=param2=0;
      code=events.Count>0?events.Dequeue():0;
      return code!=0;
    }

    void Notify(int code)
    {
      events.Enqueue(code);
      postMessage.Invoke(null,new object[]{window,Enum.ToObject(msgType,message),IntPtr.Zero,IntPtr.Zero});
    }
  }
}
