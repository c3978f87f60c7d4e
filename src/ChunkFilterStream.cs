/*
 * A write-only stream filter for PNG data. It passes the 8-byte signature through, drops gAMA and
 * cHRM chunks, and copies every other chunk to the target stream. Once an IDAT chunk header is
 * seen, all later bytes are copied without parsing. A chunk that runs past the end of one Write
 * call is finished by later calls. splitJump holds the bytes still owed and split says whether to
 * keep them.
 */
using System;
using System.IO;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// Summary description for ChunkFilterStream.
	/// </summary>
	sealed internal class ChunkFilterStream : Stream
	{
		private Stream outputStream;
		private long lPosition;
		/// <summary>
		/// Length reports the target's length as captured at construction; writes do not change it.
		/// </summary>
		private long lEndOfStream;
		private bool bPNG;

		/// <summary>
		/// Bytes of the current chunk still to handle before the next header. It starts at 8 to
		/// cover the PNG signature.
		/// </summary>
		private int splitJump;
		private bool split;
	

		public ChunkFilterStream(Stream streamTarget) {
			this.outputStream = streamTarget;
			this.lPosition = this.outputStream.Position;  
			this.lEndOfStream = this.outputStream.Length;
			this.bPNG = false;
			this.splitJump = 8;
			this.split = true;
		}

		#region Properties

		public override bool CanRead {
			get { return false; }
		}

		public override bool CanWrite {
			get { return true; }
		}
       
		public override bool CanSeek {
			get { return false; }
		}
        
		public override long Length {
			get { return this.lEndOfStream; }
		}
  
		public override long Position {
			get { return this.lPosition; }
			set {
				this.lPosition = value; 
				this.outputStream.Position = value;
			}
		}

		#endregion

		public override int Read(byte[] bData, int nOffset, int nCount) {
			throw new NotSupportedException();
		}
        
		public override long Seek(long lOffset, System.IO.SeekOrigin seekOrigin) {
			throw new NotSupportedException();
		}

		public override void SetLength(long lSize) {
			throw new NotSupportedException();
		}

		public override void Flush() {
		}

		/// <summary>
		/// Reads the 4-byte big-endian length at pos and adds 12 for the length, type and CRC
		/// fields, so 00 00 00 0D gives 25. The whole 8-byte header must lie within data. Returns
		/// false for chunks to drop.
		/// </summary>
		public bool ParseChunkHeader(byte[] data, int pos, out int outLength) {
			// the long of the chunk
			pos++;
			int b1;
			int b2 = data[pos++];
			b1 = data[pos++];
			outLength = 12 + data[pos++] + (b1 << 8) + (b2 << 16) + (data[pos - 4] << 24);

			// specification of the chunk
			byte b =  data[pos++];
			byte bName1 = data[pos++];
			byte bName2 = data[pos++];
			byte bName3 = data[pos++];

			if (b == (byte)'g' && bName1 == (byte)'A' && bName2 == (byte)'M' && bName3 == (byte)'A')
				return false;
			if (b == (byte)'c' && bName1 == (byte)'H' && bName2 == (byte)'R' && bName3 == (byte)'M')
				return false;
			if (b == (byte)'I' && bName1 == (byte)'D' && bName2 == (byte)'A' && bName3 == (byte)'T') {
				bPNG = true;
				return true;
			}

			return true;
		}

		public override void Write(byte[] bData, int nOffset, int nCount) {
			if (bPNG) {
				outputStream.Write(bData, nOffset, nCount);
				return;
			}

			int index;
			int over = nCount;
			if (splitJump > 0) {
				if (nCount <= splitJump) {
					if (split)
						outputStream.Write(bData, nOffset, nCount);
					splitJump -= nCount;
					return;
				}
				if (split)
					outputStream.Write(bData, nOffset, splitJump);
				over -= splitJump;
				index = nOffset + splitJump;
				splitJump = 0;
			}
			else {
				index = nOffset;
			}
			int outLength;
			while (true) {
				if (this.ParseChunkHeader(bData, index, out outLength)) {
					if (bPNG) {
						this.outputStream.Write(bData, index, over);
						return;
					}
					if (outLength < over) {
						outputStream.Write(bData, index, outLength);
						index += outLength;
						over -= outLength;
					}
					else {
						outputStream.Write(bData, index, over);
						splitJump = outLength - over;
						split = true;
						return;
					}
				}
				else {
					if (outLength >= over)
						break;
					index += outLength;
					over -= outLength;
				}
			}
			// Reached only through break, for a dropped chunk that ends at or past the buffer end.
			// Its remainder is skipped in later calls.
			splitJump = outLength - over;
			split = false;
		}
	}
}
