/*
 * Reads the WAV file named by the first argument, encodes its stereo frames to an MP3 beside it,
 * and decodes that MP3 to print a per-channel sample count. It then plays the original WAV in a
 * Form until the player's first event closes it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Win32Helper;

// A host's part: a 16-bit stereo 44.1 kHz WAV file to MP3 and back, then played in a Form.
static unsafe class Program
{
  static void Main(string[] args)
  {
    byte[] wav=File.ReadAllBytes(args[0]);
    // Each frame takes 4 bytes after a 44-byte header, so a 176444-byte file gives 44100 frames.
    int samples=Math.Max(0,(wav.Length-44)/4);
    short[] pcm=new short[samples*2];
    Buffer.BlockCopy(wav,wav.Length-samples*4,pcm,0,samples*4);
    // The buffer holds five quarters of the frame count plus 7200 bytes, so 44100 frames give
    // 62325 bytes.
    byte[] mp3=new byte[samples*5/4+7200];
    LameMp3Encoder encoder=new LameMp3Encoder();
    fixed(short* p=pcm)
    fixed(byte* b=mp3)
    {
      int n=encoder.Encode(p,samples,b,mp3.Length);
      n+=encoder.Flush(b+n,mp3.Length-n);
      Array.Resize(ref mp3,n);
    }
    encoder.Close();
    File.WriteAllBytes(Path.ChangeExtension(args[0],".mp3"),mp3);
    Console.WriteLine("encoded: "+mp3.Length+" bytes");

    LameMp3Decoder decoder=new LameMp3Decoder();
    fixed(byte* b=mp3)
    fixed(short* l=new short[samples+4608],r=new short[samples+4608])
    {
      decoder.Decode(b,(uint)mp3.Length,l,r);
      Console.WriteLine("decoded: "+decoder.Decode(b,0,l,r)+" samples per channel");
    }
    decoder.Close();

    Form form=new Form();
    AudioPlayer player=new AudioPlayer(form.Handle);
    player.PlayerEvent+=e=>{ Console.WriteLine("event: "+e); form.Close(); };
    player.Open(args[0]);
    Console.WriteLine("duration: "+player.GetDuration());
    player.Play();
    Application.Run(form);
    player.Dispose();
  }
}
