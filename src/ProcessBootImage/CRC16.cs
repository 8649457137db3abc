namespace ProcessBootImage
{
	// CRC-16 (polynomial 0x8005, reflected 0xA001) over 16-bit data words, low byte first
	class CRC16
	{
		public uint value;

		public CRC16(uint start)
		{
			value = start;
		}

		public void Update(uint word)
		{
			value ^= word;

			for (int i = 0; i < 16; i++)
			{
				if ((value & 1) != 0) value = (value >> 1) ^ 0xA001;
				else value >>= 1;
			}
		}
	}
}
