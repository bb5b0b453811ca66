/*
 * Wraps one native MP3 decode handle: the constructor creates it, Decode feeds MP3 bytes through
 * it into separate left and right PCM buffers, and Close releases it.
 */
namespace Win32Helper
{
	public class LameMp3Decoder
	{
		public unsafe hip_global_struct* DecoderHandle;
		
		public unsafe LameMp3Decoder()
		{
			this.DecoderHandle = Module1.hip_decode_init();
		}
		
		public unsafe int Decode(byte* mp3buf, uint len, short* pcm_l, short* pcm_r)
		{
			return Module1.hip_decode(this.DecoderHandle, mp3buf, len, pcm_l, pcm_r);
		}
		
		public unsafe void Close()
		{
			Module1.hip_decode_exit(this.DecoderHandle);
		}
		
		public void Debug()
		{
			
		}
	}
}
