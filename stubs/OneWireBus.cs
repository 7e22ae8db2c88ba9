// Stand-in for the USB 1-Wire adapter and the sensors on its bus (no adapter and no sensor here).
// It answers the adapter's reports as usbDallasDevice speaks them (search, reset with op lists, plain writes
// and reads) and plays the sensors: ROM match/skip, their function commands and their bootloader.
// Each sensor holds 128 memory pages and 128 scratchpad pages of 8 bytes; conversions change nothing.
// The sensors come from the file that ONEWIRE_BUS names, else bus.txt beside the program (format: README.md);
// a search reads it again when it has changed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalSemi.Utils;

namespace WFF_GenericHID_Communication_Library
{
    class OneWireSensor
    {
        public byte[] RomCode;
        public byte[] Info = new byte[4];
        public byte[][] Memory = new byte[128][];
        public byte[][] Scratchpad = new byte[128][];
        public bool Bootloader;
    }

    class OneWireBus
    {
        string file = Environment.GetEnvironmentVariable("ONEWIRE_BUS") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bus.txt");
        string fileText;
        List<OneWireSensor> sensors = new List<OneWireSensor>();
        List<OneWireSensor> selected = new List<OneWireSensor>();
        List<byte> frame = new List<byte>(); // bytes written since the last reset
        int commandAt = -1; // where the function command stands in frame
        Queue<byte> output = new Queue<byte>();
        int bootSum;

        public OneWireBus()
        {
            Load();
        }

        static byte[] Hex(string text, int count)
        {
            byte[] bytes = new byte[count];
            for (int i = 0; i < count; i++)
                bytes[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
            return bytes;
        }

        void Load()
        {
            string text = File.Exists(file) ? File.ReadAllText(file) : "";
            if (text == fileText)
                return;
            fileText = text;
            sensors.Clear();
            foreach (string line in text.Split('\n'))
            {
                string[] words = line.Split('#')[0].Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                OneWireSensor sensor = new OneWireSensor();
                sensor.RomCode = Hex(words[0], 8);
                for (int page = 0; page < 128; page++)
                    sensor.Memory[page] = new byte[8];
                foreach (string[] pair in words.Skip(1).Select(w => w.Split('=')))
                {
                    if (pair[0] == "info")
                        sensor.Info = Hex(pair[1], 4);
                    else
                        sensor.Memory[int.Parse(pair[0])] = Hex(pair[1], 8);
                }
                for (int page = 0; page < 128; page++)
                    sensor.Scratchpad[page] = (byte[])sensor.Memory[page].Clone();
                sensors.Add(sensor);
            }
        }

        public byte[] Report(byte[] report)
        {
            byte[] answer = new byte[64];
            answer[0] = report[0];
            answer[1] = report[1];
            if (report[0] != 0x82)
                return answer;
            switch (report[1])
            {
                case 0x04:
                    Search(report, answer);
                    break;
                case 0x01:
                    Reset();
                    answer[2] = (byte)(sensors.Count > 0 ? 1 : 0);
                    for (int i = 2, o = 3; i < 63 && report[i] != 0; )
                    {
                        int count = report[i + 1] / 8;
                        answer[o++] = report[i];
                        answer[o++] = report[i + 1];
                        if (report[i] == 0x02)
                        {
                            Write(report, i + 2, count);
                            i += 2 + count;
                        }
                        else
                        {
                            Read(answer, o, count);
                            o += count;
                            i += 2;
                        }
                    }
                    break;
                case 0x02:
                    Write(report, 3, report[2] / 8);
                    break;
                case 0x03:
                    answer[2] = report[2];
                    Read(answer, 3, report[2] / 8);
                    break;
            }
            return answer;
        }

        void Search(byte[] report, byte[] answer)
        {
            byte[] last = new byte[8];
            Array.Copy(report, 3, last, 0, 8);
            bool first = last.All(b => b == 0);
            if (first)
                Load();
            int next = first ? 0 : sensors.FindIndex(s => s.RomCode.SequenceEqual(last)) + 1;
            if (next == 0 && !first || next >= sensors.Count)
            {
                answer[2] = 0xFF;
                return;
            }
            answer[2] = (byte)(next < sensors.Count - 1 ? 1 : 0);
            sensors[next].RomCode.CopyTo(answer, 3);
        }

        void Reset()
        {
            if (IsBootCommand(0x55) && frame.Count > 8)
                bootSum += frame.Skip(5).Take(frame.Count - 8).Sum(b => b);
            frame.Clear();
            selected.Clear();
            output.Clear();
            commandAt = -1;
        }

        bool IsBootCommand(byte command)
        {
            return frame.Count >= 4 && frame[0] == 0x11 && frame[1] == 0x22 && frame[2] == 0x33 && frame[3] == command;
        }

        void Answer(Func<OneWireSensor, byte[]> reply)
        {
            byte[] bytes = null;
            foreach (OneWireSensor sensor in selected)
            {
                byte[] one = reply(sensor);
                bytes = bytes == null ? one : bytes.Zip(one, (a, b) => (byte)(a & b)).ToArray();
            }
            foreach (byte b in bytes ?? new byte[0])
                output.Enqueue(b);
        }

        static byte[] WithCrc(byte[] data, int seed)
        {
            return data.Concat(new[] { (byte)CRC8.compute(data, 0, data.Length, seed) }).ToArray();
        }

        void Read(byte[] answer, int offset, int count)
        {
            if (output.Count == 0 && commandAt >= 0 && frame.Count == commandAt + 1 && frame[commandAt] == 0xBE)
                Answer(s => WithCrc(s.Scratchpad[0], 0));
            for (int i = 0; i < count && offset + i < answer.Length; i++)
                answer[offset + i] = output.Count > 0 ? output.Dequeue() : (byte)0xFF;
        }

        void Write(byte[] data, int offset, int count)
        {
            for (int i = offset; i < offset + count && i < data.Length; i++)
            {
                frame.Add(data[i]);
                if (frame[0] == 0x11)
                    Bootloader();
                else if (commandAt < 0)
                    RomCommand();
                else
                    FunctionCommand(frame.Count - 1 - commandAt);
            }
        }

        void RomCommand()
        {
            if (frame[0] == 0xCC)
                selected = sensors.ToList();
            else if (frame[0] == 0x55 && frame.Count == 9)
                selected = sensors.Where(s => s.RomCode.SequenceEqual(frame.Skip(1))).ToList();
            else
                return;
            commandAt = frame.Count;
            sensors.ForEach(s => s.Bootloader = false);
        }

        // k: 0 the command byte, 1 its page byte, 2 and on the data that follows
        void FunctionCommand(int k)
        {
            byte command = frame[commandAt];
            if (k == 0 && command == 0xD8)
                Answer(s => WithCrc(s.Info.Concat(new[] { (byte)CRC8.compute(s.RomCode, 3, 4, 0), (byte)0, (byte)0, (byte)0 }).ToArray(), 0));
            if (k == 0)
                return;
            int page = frame[commandAt + 1] & 0x7F;
            foreach (OneWireSensor sensor in selected)
            {
                if (k == 1 && command == 0xB8)
                    sensor.Scratchpad[page] = (byte[])sensor.Memory[page].Clone();
                if (k == 1 && command == 0x48)
                    sensor.Memory[page] = (byte[])sensor.Scratchpad[page].Clone();
                if (k == 1 && command == 0x48 && page == 125)
                    sensor.RomCode = (byte[])sensor.Scratchpad[page].Clone();
                if (k == 1 && command == 0xD7 && page == 2)
                    sensor.Bootloader = true;
                if (k >= 2 && k < 10 && command == 0x4E)
                    sensor.Scratchpad[page][k - 2] = frame[frame.Count - 1];
                if (k == 9 && command == 0xDA && page == 2)
                    sensor.RomCode = frame.Skip(commandAt + 2).ToArray();
                if (k == 67 && command == 0xDA && page == 1)
                    WriteCalTable(sensor, frame.Skip(commandAt + 2).ToArray());
            }
            if (k == 1 && command == 0xBE)
                Answer(s => WithCrc(s.Scratchpad[page], 0));
            if (k == 1 && command == 0xD9 && page == 1)
                Answer(s => new byte[] { 8 }.Concat(WithCrc(s.Memory.Skip(8).Take(8).SelectMany(p => p).ToArray(), 0x55)).ToArray());
        }

        // DS18B20 calibration table: 8, 64 bytes, their CRC8 (seed 0x55); kept in memory pages 8-15
        static void WriteCalTable(OneWireSensor sensor, byte[] data)
        {
            if (data[0] != 8 || data[65] != (byte)CRC8.compute(data, 1, 64, 0x55))
                return;
            for (int page = 0; page < 8; page++)
                sensor.Memory[8 + page] = data.Skip(1 + page * 8).Take(8).ToArray();
        }

        // after a reset with no ROM command: 11 22 33, then 44 init, 55 options block, 66 size checksum, 77 key
        void Bootloader()
        {
            selected = sensors.Where(s => s.Bootloader).ToList();
            if (IsBootCommand(0x44) && frame.Count == 4)
            {
                bootSum = 0;
                Answer(s => new[] { s.Info[0] });
            }
            if (IsBootCommand(0x77) && frame.Count == 6)
                selected.ForEach(s => s.Info[0] = frame[4]);
            if (IsBootCommand(0x66) && frame.Count == 8)
                Answer(s => new[] { (byte)bootSum, (byte)(bootSum >> 8) });
        }
    }
}
