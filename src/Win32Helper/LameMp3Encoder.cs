/*
 * Wraps one native MP3 encoder handle that is configured once in the constructor. Encode turns
 * interleaved 16-bit PCM into MP3 bytes, Flush drains the output still held, and Close frees the
 * handle, so Close has to come last.
 */
namespace Win32Helper
{
	public class LameMp3Encoder
	{
		public unsafe lame_global_struct* EncoderHandle;
		
		public unsafe LameMp3Encoder()
		{
			this.EncoderHandle = Module1.lame_init();
			Module1.lame_set_num_channels(this.EncoderHandle, 2);
			Module1.lame_set_in_samplerate(this.EncoderHandle, 44100);
			Module1.lame_set_mode(this.EncoderHandle, MPEG_mode_e.JOINT_STEREO);
			Module1.lame_set_quality(this.EncoderHandle, 0);
			Module1.lame_set_bWriteVbrTag(this.EncoderHandle, 0);
			// The setter calls above must run before lame_init_params, which applies them to the
			// encoder.
			Module1.lame_init_params(this.EncoderHandle);
		}
		
		public unsafe int Encode(short* pcm, int num_samples, byte* mp3buffer, int mp3buffer_size)
		{
			return Module1.lame_encode_buffer_interleaved(this.EncoderHandle, pcm, num_samples, mp3buffer, mp3buffer_size);
		}
		
		public unsafe int Flush(byte* mp3buffer, int mp3buffer_size)
		{
			return Module1.lame_encode_flush_nogap(this.EncoderHandle, mp3buffer, mp3buffer_size);
		}
		
		public unsafe void Close()
		{
			Module1.lame_close(this.EncoderHandle);
		}
	}
}
