/*
 * Static helpers that edit and draw Unity AudioClips. Clip data is handled as interleaved float
 * arrays of frames times channels: GetClipData reads a whole clip, and CutSamples reads a range
 * given as start and end ratios. Cut, AmplifiersAndCut, AppendClips, RemoveDataRange and
 * RemoveDataExceptRange each build a new, non-streamed clip from an edited array, and they only
 * read the clips passed in. DrawWaveForm renders one channel's per-column minimum and maximum into
 * a texture, drawing each column with DrawLine, an integer line routine.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UMU.AudioCutter
{
	public static class AudioUtility
	{
		public static float[] CutSamples(AudioClip clip, float start = 0, float end = 1)
		{
			// Ratios are clamped to 0..1 and scaled by the frame count. For example, 44100 frames
			// with start 0.25 and end 0.5 give startRange 11025 and endRange 22050, so 11025
			// frames times channels floats are read from frame 11025.
			float ranges = clip.samples;
			start = Mathf.Clamp(start, 0, 1);
			end = Mathf.Clamp(end, 0, 1);
			
			float startRange = start * ranges;
			float endRange = end * ranges;
			ranges = endRange - startRange;
			// Equal clamped ratios, such as 0.5 and 0.5, leave an empty range and return null,
			// which Cut and AmplifiersAndCut pass on.
			if (ranges == 0)
			{
				return null;
			}
			
			//生成用于保存目标数据的空数组
			float[] data = new float[Mathf.FloorToInt(ranges) * clip.channels];
			//将音频数据读入临时数组
			clip.GetData(data, Mathf.FloorToInt(startRange));

			return data;
		}

		public static AudioClip Cut(AudioClip clip, float start = 0, float end = 1)
		{
			float[] data = CutSamples(clip, start, end);
			if (data == null)
			{
				return null;
			}
			
			//通过刚刚切出来的Sample创建新AudioClip
			int duration = data.Length / clip.channels;
			// The frame count is the interleaved float count divided by channels; the new clip
			// keeps the source's channel count and frequency.
			AudioClip newClip  = AudioClip.Create("CuttedAudio", duration, clip.channels, clip.frequency, false);
			//把切割后的音频写入新的AudioClip
			newClip.SetData(data, 0);
			
			return newClip;
		}
		public static AudioClip AmplifiersAndCut(AudioClip clip, float start = 0, float end = 1,  float multiplier = 0.25f)
		{
			float[] data = CutSamples(clip, start, end);
			if (data == null)
			{
				return null;
			}
			
			//通过刚刚切出来的Sample创建新AudioClip
			int duration = data.Length / clip.channels;
			AudioClip newClip  = AudioClip.Create("CuttedAudio", duration, clip.channels, clip.frequency, false);
			
			//将数组里的声音数据放大
			for (int i = 0; i < data.Length; i++)
			{
				// Each sample is scaled by multiplier and clamped to the -1 to 1 range that Unity
				// sample data uses. The default of 0.25 lowers the volume, and a multiplier of 2
				// turns 0.8 into 1.
				data[i] = Mathf.Clamp(data[i] * multiplier, -1, 1);
			}
			
			//把切割后的音频写入新的AudioClip
			newClip.SetData(data, 0);
			
			return newClip;
		}
		
		
		public static AudioClip AppendClips(List<AudioClip> clips)
		{
			
			// The first pass sums the interleaved lengths and keeps the highest frequency and
			// channel count; null entries are skipped in both passes.
			int length = 0;
			int offsetIndex = 0;
			int tempFrequency = 0;
			int tempChannel = 0;
			
			foreach (var clip in clips)
			{
				if (clip == null)
					continue;
				length += clip.samples * clip.channels;
				tempFrequency = Mathf.Max(tempFrequency, clip.frequency);
				tempChannel = Mathf.Max(tempChannel, clip.channels);
			}
			
			float[] data = new float[length];
			
			// The second pass copies each clip's whole data back to back, in list order.
			foreach (var clip in clips)
			{
				if (clip == null)
					continue;
				
				float[] tempData = GetClipData(clip, 0);
				for (int i = 0; i < tempData.Length; i++)
				{
					data[offsetIndex++] = tempData[i];
				}
			}
			
			// The result's frame count is the total float count divided by the highest channel
			// count; for example, two stereo clips of 1000 frames give 4000 floats and a
			// 2000-frame clip.
			AudioClip newClip  = AudioClip.Create("audio", data.Length / tempChannel, tempChannel, tempFrequency, false);
			newClip.SetData(data, 0);
							
			return newClip;
		}

		public static AudioClip RemoveDataRange(AudioClip clip, float fromRatio, float toRatio)
		{
			// The data is read through a copy of the source clip.
			AudioClip newClip = CopyClip(clip);
			
			float[] data = GetClipData(newClip, 0);
			int samples = data.Length / newClip.channels;
			List<float> samplesList = new List<float>(data);
			
			// Ratios become whole frames first and are then multiplied by channels, so the removed
			// span starts and ends on frame boundaries. For example, 1000 stereo frames from 0.25
			// to 0.75 give start 500 and length 1000 floats.
			int start = (int) (fromRatio * samples) * newClip.channels;
			int length = (int) ((toRatio - fromRatio) * samples) * newClip.channels;
			samplesList.RemoveRange(start, length);
			
			data = samplesList.ToArray();
			// The rebuilt clip takes the source's channel count and frequency, and its length is
			// the remaining floats divided by channels.
			newClip = AudioClip.Create("audio", data.Length / clip.channels, clip.channels, clip.frequency, false);
			newClip.SetData(data, 0);
			
			return newClip;
		}
		
		public static AudioClip RemoveDataExceptRange(AudioClip clip, float fromRatio, float toRatio)
		{
			AudioClip newClip  = CopyClip(clip);
			
			float[] data = GetClipData(newClip, 0);
			int samples = data.Length / newClip.channels;
			List<float> samplesList = new List<float>(data);
			
			// The tail from toRatio onward is removed before the head, so the head indices are not
			// shifted. With 1000 stereo frames and ratios 0.25 to 0.75, floats from 1500 onward
			// are removed, then floats 0 to 499, which leaves 1000 floats.
			int start = (int) (toRatio * samples) * newClip.channels;
			int length = samplesList.Count - start;
			samplesList.RemoveRange(start, length);
			start = 0;
			length = (int) (fromRatio * samples) * newClip.channels;
			samplesList.RemoveRange(start, length);
			
			data = samplesList.ToArray();
			newClip = AudioClip.Create("audio", data.Length / clip.channels, clip.channels, clip.frequency, false);
			newClip.SetData(data, 0);
			
			return newClip;
		}

		public static float[] GetClipData(AudioClip clip, int offsetSamples)
		{	
			// The whole clip is read, then the data is moved left by offsetSamples frames within
			// the same array. The last offset floats keep their old values. With offset 0, each
			// float is copied onto itself, so callers get the clip data as read.
			float[] data = new float[clip.samples * clip.channels];

			int offset = offsetSamples * clip.channels;
			int samples = data.Length - offset;
			int extra = data.Length;
			
			clip.GetData(data, 0);
			for (int i = 0; i < samples && i < extra; i ++)
			{
				data[i] = data[offset + i];
			}

			return data;
		}
		
		public static Texture2D DrawOnePixelTexture(Color color)
		{
			// The texture is a single RGB24 pixel without mipmaps, and Apply uploads the set
			// pixel.
			Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
			
			//将颜色画入texture中
			texture.SetPixel(0, 0, color);
			texture.Apply();
			return texture;
		}
		
		public static Texture2D DrawWaveForm(
			AudioClip clip, 
			int width,
			int height, 
			Color waveColor, 
			Color waveBackColor, 
			int samplesStep = 20, 
			int channelIndex = 0)
		{
			//声明texture用于绘制在其上
			Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
			//声明colors用于存储像素的颜色
			Color[] colors = new Color[width * height];
			//使用底色填充colors数组
			for (int i = 0; i < colors.Length; i++)
			{
				// Every pixel gets the background colour before any wave column is drawn.
				colors[i] = waveBackColor;
			}
			texture.SetPixels(colors);
			
			
			//将需要解析的音频片段数据读入data数组
			float[] data = GetClipData(clip, 0);
			//单个像素对应的音频长度（使用float可以保证为分数）
			float length = (float)data.Length / clip.channels / width;
			//中轴线的位置
			float center = height / 2f;

			//使用像素循环，i即为目标像素的x
			for (int i = 0; i < width; i++)
			{
				//计算真实数值
				//开始读取和结束读取的数据范围
				int startLoop = (int)(i * length);
				// Column i covers frames floor(i × length) to floor((i + 1) × length), which is
				// 100 frames when 44100 frames span 441 columns. Frames are sampled every
				// samplesStep, reading channelIndex within each interleaved frame.
				int endLoop = (int)((i + 1) * length);
				
				//当前检测到的最小值
				float top = float.MaxValue;
				//当前检测到的最大值
				float bottom = float.MinValue;
				
				//在范围内按照步长遍历数据段
				for (int j = startLoop; j < endLoop; j += samplesStep)
				{
					//将以clip.channels为基准对齐的数据点改为以1为基准对齐
					int index = j * clip.channels + channelIndex;
					//这个数据点数组里保存的数据（浮点数）
					float value = data[index];

					//如果比历史记录的最小值还要小就更新记录
					top = value < top ? value : top;
					//如果比历史记录的最大值还要大就更新记录
					bottom = value > bottom ? value : bottom;
				}
				
				//将取值范围（-1到1）映射到真实数值
				int yBottom = (int)((bottom + 1) * center);
				// A sample value maps to a row as (value + 1) × height / 2, so height 100 and
				// value 0.5 give row 75. The names stand as they are: top holds the minimum and
				// bottom holds the maximum.
				int yTop = (int)((top + 1) * center);
				
				// Each column gets a vertical line between the rows of its largest and smallest
				// sampled values.
				DrawLine(
					texture,
					new IntPoint2D(i, yBottom),
					new IntPoint2D(i, yTop),
					waveColor
				);
			}
			
			// Apply uploads all the drawn columns at once.
			texture.Apply();

			return texture;
		}
		
		private static void DrawLine(Texture2D tex, IntPoint2D point0, IntPoint2D point1, Color color)
		{
			int dy = point1.y - point0.y;
			int dx = point1.x - point0.x;

			int stepy;

			// Absolute deltas are kept, and the direction is stored as a step of plus or minus 1
			// on each axis.
			if (dy < 0)
			{
				dy = -dy;
				stepy = -1;
			}
			else
			{
				stepy = 1;
			}
			
			int stepx;

			if (dx < 0)
			{
				dx = -dx;
				stepx = -1;
			}
			else
			{
				stepx = 1;
			}
			
			// Both deltas are doubled so that the error term can start at half a step, dx >> 1 or
			// dy >> 1, using integers only.
			dy <<= 1;
			dx <<= 1;
			
			
			float fraction = 0;

			tex.SetPixel(point0.x, point0.y, color);
			// The routine walks the longer axis one pixel at a time and moves the other axis
			// whenever the error term reaches 0 or more.
			if (dx > dy)
			{
				fraction = dy - (dx >> 1);
				while (Mathf.Abs(point0.x - point1.x) > 1)
				{
					if (fraction >= 0)
					{
						point0.y += stepy;
						fraction -= dx;
					}

					point0.x += stepx;
					fraction += dy;
					
					tex.SetPixel(point0.x, point0.y, color);
				}
			}
			else
			{
				// The vertical lines from DrawWaveForm have dx 0, so fraction starts negative and
				// stays negative, and x never changes.
				fraction = dx - (dy >> 1);
				while (Mathf.Abs(point0.y - point1.y) > 1)
				{
					if (fraction >= 0)
					{
						point0.x += stepx;
						fraction -= dy;
					}

					point0.y += stepy;
					fraction += dx;
					
					tex.SetPixel(point0.x, point0.y, color);
				}
			}
		}
		
		private static AudioClip CopyClip(AudioClip clip)
		{
			// The copy is a non-streamed clip with the same frames, channels and frequency, filled
			// from GetClipData.
			AudioClip newClip  = AudioClip.Create("audio", clip.samples, clip.channels, clip.frequency, false);
			newClip.SetData(GetClipData(clip, 0), 0);
			return newClip;
		}
		
		/// <summary>
		/// IntPoint2D is a mutable integer pair. It is a struct, so DrawLine moves its own copy of
		/// point0 and leaves the caller's value unchanged.
		/// </summary>
		public struct IntPoint2D
		{
			public IntPoint2D(int x, int y)
			{
				this.x = x;
				this.y = y;
			}
			
			public int x;
			public int y;
		}
	}
}
