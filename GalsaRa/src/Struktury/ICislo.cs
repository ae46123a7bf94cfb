/*
 * Wraps int and float in ICislo so generic code can add, subtract, multiply and divide them. Each
 * operation returns a new raw value and leaves Hodnota unchanged.
 */
namespace GalsaRa.Struktury
{
    public class MyInt : ICislo<int>
    {
        public MyInt(int hodnota)
        {
            Hodnota = hodnota;
        }

        public int Hodnota { get; set; }

        public int Pripocitaj(int b)
        {
            return Hodnota + b;
        }

        public int Odpocitaj(int b)
        {
            return Hodnota - b;
        }

        public int Vynasob(int b)
        {
            return Hodnota * b;
        }

        /// <summary>
        /// Integer division truncates toward zero, e.g. 7 / 2 gives 3. A zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public int Vydel(int b)
        {
            return Hodnota / b;
        }
    }

    public class MyFloat : ICislo<float>
    {
        public MyFloat(float hodnota)
        {
            Hodnota = hodnota;
        }
        public float Hodnota { get; set; }

        public float Pripocitaj(float b)
        {
            return Hodnota + b;
        }

        public float Odpocitaj(float b)
        {
            return Hodnota - b;
        }

        public float Vynasob(float b)
        {
            return Hodnota * b;
        }

        /// <summary>
        /// A zero divisor gives infinity or NaN rather than an exception.
        /// </summary>
        public float Vydel(float b)
        {
            return Hodnota / b;
        }
    }
}
