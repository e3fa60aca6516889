/*
 * Stores a colour as four integer components and converts it to and from comma-separated text such
 * as 228,6,33,255.
 */
namespace Melledor.StreamingServer.Common
{
    public class RGBA
    {
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }
        public int A { get; set; }

        public RGBA()
        {
            R = 228;
            G = 6;
            B = 33;
            A = 255;
        }

        public RGBA(string input)
        {
            ParseString(input);
        }

        public void ParseString(string input)
        {
            // Parts beyond the fourth are ignored, and missing parts leave their component
            // unchanged (0 when called from the string constructor). int.Parse throws on a
            // non-numeric or empty part, and components from earlier parts stay set.
            string[] parts = input.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        R = int.Parse(parts[i]);
                        break;
                    case 1:
                        G = int.Parse(parts[i]);
                        break;
                    case 2:
                        B = int.Parse(parts[i]);
                        break;
                    case 3:
                        A = int.Parse(parts[i]);
                        break;
                }
            }
        }

        public string OutputString()
        {
            return $"{R},{G},{B},{A}";
        }
    }
}
