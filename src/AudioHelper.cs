/*
 * Converts between Unity AudioClip float samples and 16-bit PCM WAV files, and trims leading
 * silence from interleaved sample arrays. Wav_SaveAs scales samples to shorts and writes them
 * after the 44-byte header from Wav_GenerateHeader. Wav_Load reads channels, rate and data size
 * back from fixed offsets of that header layout and rebuilds a clip. Wav_AdjustHeader patches the
 * two size fields of a header already written.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;

public static class AudioHelper
{
	// 44 byte wav header
	public const int WAV_HEADER_SIZE = 44;
	public const int WAV_HEADER_POS_CHUNKSIZE = 4;
	public const int BYTES_PER_SAMPLE = 2;

	/// <summary>
	/// Returns a copy of pData starting at the first frame whose loudest channel magnitude exceeds
	/// pThresh, reading pData as interleaved frames of pChannels values; if no frame exceeds it the
	/// result is empty.
	/// </summary>
	public static float[] Samples_TrimSilence (float[] pData, int pChannels, float pThresh) 
	{ 
		int _i, _c;
		float _peak; 

		int _pos = 0;
		bool _set = false;
		// loop sample data
		for (_i=0; _i<pData.Length; _i+=pChannels)
		{
			_peak = 0;

			for (_c=0; _c<pChannels; _c++) 
			{
				_peak = Mathf.Abs(pData[_i + _c]) > _peak ? Mathf.Abs(pData[_i + _c]) : _peak;
			}

			// Stop once we exceed our noise threshold
			if (_peak > pThresh)
			{
				// Cutting at a frame start keeps the channels aligned, e.g. stereo with its first
				// loud value at index 7 cuts at 6.
				_pos = _i;
				_set = true;
				break;
			}
		}

		if (!_set) _pos = pData.Length;

		// remove data before pos
		List<float> _list = new List<float>(pData);
		_list.RemoveRange(0, _pos);
		return _list.ToArray();
	}

	public static void Wav_SaveAs(string pPath, AudioClip pClip, float pVolume = 1) 
	{
		// create  float array for clip data
		float[] _samples = new float[pClip.samples * pClip.channels];

		// get the data
		pClip.GetData(_samples, 0);

		// fill wav data
		byte[] _wav = new byte[_samples.Length * BYTES_PER_SAMPLE];
		for (int _i=0; _i<_samples.Length; _i++) 
		{
			// cover into 16 bit integer (short) and convert to byte
			byte[] _data = System.BitConverter.GetBytes((short) Mathf.FloorToInt(_samples[_i] * Int16.MaxValue * pVolume));
			_data.CopyTo(_wav, _i*BYTES_PER_SAMPLE);
		}

		// write to file
		using FileStream _file = new FileStream(pPath, FileMode.Create);

		// write header
		byte[] _header = Wav_GenerateHeader(_wav.Length, pClip.frequency, pClip.channels);
		_file.Write(_header, 0, _header.Length);

		// write data
		_file.Write(_wav, 0, _wav.Length);
		_file.Close();
	}

	/// <summary>
	/// pDataSize is the data length in bytes, as Wav_SaveAs passes it. The RIFF size at offset 4
	/// is that length + 36, e.g. 1000 data bytes gives 1036.
	/// </summary>
	public static byte[] Wav_GenerateHeader(int pDataSize, int pFrequencey, int pChannels = 2, int pBytesPerSample = BYTES_PER_SAMPLE) 
	{
		List<byte> _list = new List<byte>();

		_list.AddRange(System.Text.Encoding.UTF8.GetBytes("RIFF"));
		_list.AddRange(System.BitConverter.GetBytes(pDataSize - 8 + WAV_HEADER_SIZE));
		_list.AddRange(System.Text.Encoding.UTF8.GetBytes("WAVE"));

		_list.AddRange(System.Text.Encoding.UTF8.GetBytes("fmt ")); 
		_list.AddRange(System.BitConverter.GetBytes(16));
		// Format tag 1 marks uncompressed PCM; then come channels, sample rate, byte rate and
		// block align, e.g. 44100 Hz stereo gives 176400 and 4.
		_list.AddRange(System.BitConverter.GetBytes((ushort) 1));
		_list.AddRange(System.BitConverter.GetBytes((ushort) pChannels)); 
		_list.AddRange(System.BitConverter.GetBytes(pFrequencey)); 
		_list.AddRange(System.BitConverter.GetBytes(pFrequencey * pBytesPerSample * pChannels));
		_list.AddRange(System.BitConverter.GetBytes((short) (pChannels*pBytesPerSample))); 
		// Bits per sample is written as 16 whatever pBytesPerSample is.
		_list.AddRange(System.BitConverter.GetBytes((ushort) 16));

		_list.AddRange(System.Text.Encoding.UTF8.GetBytes("data")); 
		_list.AddRange(System.BitConverter.GetBytes(pDataSize)); 

		return _list.ToArray();
	}

	/// <summary>
	/// Rewrites both size fields of the header at the start of pStream, leaving the stream at byte
	/// 44, where the data begins; pDataSize is the data length in bytes.
	/// </summary>
	public static void Wav_AdjustHeader (FileStream pStream, int pDataSize) 
	{
		pStream.Position = WAV_HEADER_POS_CHUNKSIZE;
		pStream.Write(System.BitConverter.GetBytes(pDataSize - 8 + WAV_HEADER_SIZE), 0, 4);

		pStream.Position = WAV_HEADER_SIZE - 4;
		pStream.Write(System.BitConverter.GetBytes(pDataSize), 0, 4);
	}

	public static AudioClip Wav_Load (string pPath, float pMaxTime = 3600)
	{
		AudioClip _clip = null;

		byte[] _m_fileBytes = new byte[WAV_HEADER_SIZE];

		if (File.Exists(pPath))
		{
			using FileStream _m_fileStream = new FileStream(pPath, FileMode.Open);

			// get wav meta data
			_m_fileStream.Read(_m_fileBytes, 0, WAV_HEADER_SIZE);
			int _m_wavFrequency = System.BitConverter.ToInt32(_m_fileBytes, 24);
			int _m_wavChannels = System.BitConverter.ToUInt16(_m_fileBytes, 22);
			// Offsets 22, 24 and 40 are the channel, rate and data size fields of the 44-byte
			// header; the byte size becomes a count of 16-bit values over all channels.
			int _m_wavSamples = System.BitConverter.ToInt32(_m_fileBytes, 40) / BYTES_PER_SAMPLE;

			// read in sound data
			int _m_sampleCount = (int) Mathf.Min(_m_wavSamples, pMaxTime*(_m_wavFrequency*_m_wavChannels));
			byte[] _m_bytes = new byte[_m_sampleCount * BYTES_PER_SAMPLE];
			_m_fileStream.Read(_m_bytes, 0, _m_bytes.Length);

			// clean up file
			_m_fileStream.Close();
			_m_fileStream.Dispose();

			// convert byte data to float array
			float[] _m_sampleData = new float[_m_bytes.Length / BYTES_PER_SAMPLE];

			int _m_count = 0;
			for (int _i=0; _i<_m_bytes.Length; _i+=BYTES_PER_SAMPLE)
			{
				short _m_shortData = System.BitConverter.ToInt16(_m_bytes, _i);
				// Dividing by 32767 maps -32768 to just below -1.
				_m_sampleData[_m_count] = _m_shortData / (float) Int16.MaxValue;
				_m_count++;
			} 

			// Clip length is counted per channel, so the interleaved count is divided by channels;
			// a missing file skips all this and returns null.
			_clip = AudioClip.Create(MathHelper.ShortUniqueID(), _m_sampleData.Length / _m_wavChannels, _m_wavChannels, _m_wavFrequency, false, false);
			_clip.SetData(_m_sampleData, 0);
		}
		return _clip;
	}
}
