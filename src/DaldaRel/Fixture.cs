/*
 * Holds a named 2D pose, X and Y with the angle Phi in radians. Column and Row read and write X
 * and Y directly, Angle presents Phi in degrees, and GetOffset subtracts another pose from this
 * one.
 */
using System.Text.Json.Serialization;
namespace DaldaRel
{
    [System.Serializable]
    public class Fixture
    {
        public double X = 0;
        public double Y = 0;
        public double Phi = 0;
        public double Column { get { return X; } set { X = value; } }
        public double Row { get { return Y; } set { Y = value; } }
        /// <summary>
        /// Degree view of Phi: setting 90 stores π/2, and Phi = π reads as 180.
        /// </summary>
        public double Angle { get { return Phi / Math.PI * 180; } set { Phi = value / 180 * Math.PI; } }
        public string strName = "";

        public Fixture() { }

        /// <summary>
        /// 供JSON反序列化器使用的构造函数
        /// </summary>
        [JsonConstructor]
        public Fixture(double x, double y, double phi, string strName)
        {
            X = x;
            Y = y;
            Phi = phi;
            this.strName = strName;
        }

        public Fixture(Fixture fixture)
        {
            // A null source leaves the defaults, a zero pose and an empty name.
            if (fixture == null) return;
            X = fixture.X;
            Y = fixture.Y;
            Phi = fixture.Phi;
            strName = fixture.strName;
        }

        public Fixture(string strName) { this.strName = strName; }

        public void GetOffset(double x, double y, double phi, out double offsetX, out double offsetY, out double offsetPhi)
        {
            // Each offset is this fixture minus the argument, with no angle wrapping; X 10 against
            // x 4 gives 6.
            offsetX = X - x;
            offsetY = Y - y;
            offsetPhi = Phi - phi;
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
