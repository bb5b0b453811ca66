/*
 * These are the mp3lame native calls. The lame_* functions configure and run the encoder on its
 * handle, and the hip_* functions run the decoder on its own handle. The encoder's setters take
 * effect only through lame_init_params, which must come before encoding, and flush and close come
 * last.
 */
using System.Runtime.InteropServices;

// LAME's opaque handles.
public struct lame_global_struct
{
}

public struct hip_global_struct
{
}

/// <summary>
/// Values count from 0 in this order and reach lame_set_mode as their number, so the order must not
/// change.
/// </summary>
public enum MPEG_mode_e
{
	STEREO = 0,
	JOINT_STEREO,
	DUAL_CHANNEL,
	MONO,
	NOT_SET,
	MAX_INDICATOR
}

// The module's native routines: LAME's own C API, and std's helpers.
public static unsafe class Module1
{
	[DllImport("mp3lame")] public static extern lame_global_struct* lame_init();
	[DllImport("mp3lame")] public static extern int lame_set_num_channels(lame_global_struct* gfp, int channels);
	[DllImport("mp3lame")] public static extern int lame_set_in_samplerate(lame_global_struct* gfp, int rate);
	[DllImport("mp3lame")] public static extern int lame_set_mode(lame_global_struct* gfp, MPEG_mode_e mode);
	[DllImport("mp3lame")] public static extern int lame_set_quality(lame_global_struct* gfp, int quality);
	[DllImport("mp3lame")] public static extern int lame_set_bWriteVbrTag(lame_global_struct* gfp, int write);
	[DllImport("mp3lame")] public static extern int lame_init_params(lame_global_struct* gfp);
	/// <summary>
	/// num_samples counts frames per channel over left-right interleaved pcm, and the return is the
	/// number of bytes written to mp3buf, or negative on error.
	/// </summary>
	[DllImport("mp3lame")] public static extern int lame_encode_buffer_interleaved(lame_global_struct* gfp, short* pcm, int num_samples, byte* mp3buf, int mp3buf_size);
	[DllImport("mp3lame")] public static extern int lame_encode_flush_nogap(lame_global_struct* gfp, byte* mp3buf, int size);
	[DllImport("mp3lame")] public static extern int lame_close(lame_global_struct* gfp);
	[DllImport("mp3lame")] public static extern hip_global_struct* hip_decode_init();
	/// <summary>
	/// Returns the samples per channel written to each buffer, 0 when more input is needed, or -1
	/// on error.
	/// </summary>
	[DllImport("mp3lame")] public static extern int hip_decode(hip_global_struct* gfp, byte* mp3buf, nuint len, short* pcm_l, short* pcm_r);
	[DllImport("mp3lame")] public static extern int hip_decode_exit(hip_global_struct* gfp);

	/// <summary>
	/// Both helpers assign the whole struct at source over target, so both pointers must be valid.
	/// </summary>
	internal static void Copy(std.NativeCopyHelper* target, std.NativeCopyHelper* source) => *target = *source;

	internal static void Move(std.NativeMoveHelper* target, std.NativeMoveHelper* source) => *target = *source;
}
