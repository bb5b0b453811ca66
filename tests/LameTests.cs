/*
 * Encodes half a second of interleaved stereo sine through LameMp3Encoder. It then checks that the
 * output opens with an MPEG frame sync, that decoding gives a sample count near the input's with
 * loud samples, and that zero bytes decode to nothing.
 */
using System;
using Win32Helper;
using Xunit;

public unsafe class LameTests
{
	const int Samples = 22050;

	// Half a second of a stereo tone.
	static byte[] EncodeTone()
	{
		short[] pcm = new short[Samples * 2];
		for (int i = 0; i < pcm.Length; i++)
			pcm[i] = (short)(8000 * Math.Sin(i / 2 * Math.PI / 50));
		byte[] mp3 = new byte[Samples];
		LameMp3Encoder encoder = new LameMp3Encoder();
		fixed (short* p = pcm)
		fixed (byte* b = mp3)
		{
			int n = encoder.Encode(p, Samples, b, mp3.Length);
			Array.Resize(ref mp3, n + encoder.Flush(b + n, mp3.Length - n));
		}
		encoder.Close();
		return mp3;
	}

	static int Decode(byte[] mp3, short[] left)
	{
		LameMp3Decoder decoder = new LameMp3Decoder();
		fixed (byte* b = mp3)
		fixed (short* l = left, r = new short[left.Length])
		{
			// The first call reads the stream's header and gives no samples yet.
			decoder.Decode(b, (uint)mp3.Length, l, r);
			int n = decoder.Decode(b, 0, l, r);
			decoder.Close();
			return n;
		}
	}

	[Fact]
	public void EncodeGivesFramesWithoutHeaderFrame()
	{
		byte[] mp3 = EncodeTone();
		Assert.Equal(0xFF, mp3[0]);
		Assert.Equal(0xE0, mp3[1] & 0xE0);
	}

	[Fact]
	public void DecodeGivesBackTheSamples()
	{
		short[] left = new short[Samples * 2];
		// Accepts 19746 to 24354 samples, which is 2304 either side of 22050.
		Assert.InRange(Decode(EncodeTone(), left), Samples - 2304, Samples + 2304);
		Assert.Contains(left, s => Math.Abs(s) > 4000);
	}

	[Fact]
	public void DecodeOfNoMp3GivesNoSamples()
	{
		Assert.True(Decode(new byte[4000], new short[Samples]) <= 0);
	}
}
