/*
 * Wraps a two-dimensional array as a resizable grid with indexers, value equality and a
 * tab-separated text form. Adding a row or column allocates a larger array, copies the old cells
 * into its top-left corner and fills only the new row or column. MaticaPK fixes the column count
 * to the basic fixed codes and lets a code stand in for a column index. MaticaCisel adds
 * cell-by-cell arithmetic through each element's ICislo methods, and MaticaPKCisel combines both.
 */
using System;
using System.Text;

namespace GalsaRa.Struktury
{
    [Serializable]
    public class Matica<T> : IEquatable<Matica<T>>
    {
        /// <summary>
        /// Protected so the fixed-code subclasses can index it directly after mapping a code to a
        /// column.
        /// </summary>
        protected T[,] _matica;

        public Matica(int riadkov, int stlpcov) : this(riadkov, stlpcov, default(T))
        {
        }

        /// <summary>
        /// The fill is skipped when implicitnaHodnota equals default(T), because a new array
        /// already holds default in every cell.
        /// </summary>
        public Matica(int riadkov, int stlpcov, T implicitnaHodnota)
        {
            _matica = new T[riadkov, stlpcov];
            if (!object.Equals(implicitnaHodnota, default(T)))
            {
                NastavVsetky(implicitnaHodnota);
            }
        }

        public int Riadkov
        {
            get
            {
                return _matica.GetLength(0);
            }
        }

        public int Stlpcov
        {
            get
            {
                return _matica.GetLength(1);
            }
        }

        /// <summary>
        /// Copies this grid into the top-left of maticaNova. The target must have at least as many
        /// rows and columns, or the array write throws IndexOutOfRangeException.
        /// </summary>
        public void CopyTo(T[,] maticaNova)
        {
            for (int i = 0; i < _matica.GetLength(0); i++)
            {
                for (int j = 0; j < _matica.GetLength(1); j++)
                {
                    maticaNova[i, j] = _matica[i, j];
                }
            }
        }

        /// <summary>
        /// The new array must replace _matica before the fill, because Riadkov then reports the
        /// grown count and Riadkov - 1 is the new row. Filling first would overwrite the old last
        /// row instead. Existing cells keep their positions.
        /// </summary>
        public void PridajRiadok(T implicitnaHodnota)
        {
            T[,] maticaNova = new T[Riadkov + 1, Stlpcov];
            CopyTo(maticaNova);
            _matica = maticaNova;
            NastavVsetkyHodnotyVRiadku(Riadkov - 1, implicitnaHodnota);
        }

        /// <summary>
        /// Uses the same order as PridajRiadok: the array is swapped first so that Stlpcov - 1 is
        /// the new column.
        /// </summary>
        public void PridajStlpec(T implicitnaHodnota)
        {
            T[,] maticaNova = new T[Riadkov, Stlpcov + 1];
            CopyTo(maticaNova);
            _matica = maticaNova;
            NastavVsetkyHodnotyVStlpci(Stlpcov - 1, implicitnaHodnota);
        }

        public void NastavVsetkyHodnotyVRiadku(int riadok, T hodnota)
        {
            for (int i = 0; i < _matica.GetLength(1); i++)
            {
                _matica[riadok, i] = hodnota;
            }
        }

        public void NastavVsetkyHodnotyVStlpci(int stpec, T hodnota)
        {
            for (int i = 0; i < _matica.GetLength(0); i++)
            {
                _matica[i, stpec] = hodnota;
            }
        }

        public void NastavVsetky(T hodnota)
        {
            for (int i = 0; i < _matica.GetLength(0); i++)
            {
                for (int j = 0; j < _matica.GetLength(1); j++)
                {
                    _matica[i, j] = hodnota;
                }
            }
        }



        public T this[int riadok, int stlpec]
        {
            get
            {
                return _matica[riadok, stlpec];
            }
            set { _matica[riadok, stlpec] = value; }
        }

        /// <summary>
        /// Two grids are equal when they have the same dimensions and every cell matches by
        /// object.Equals, so value-type cells compare by value. other must not be null.
        /// </summary>
        public bool Equals(Matica<T> other)
        {
            if (Riadkov != other.Riadkov || Stlpcov != other.Stlpcov)
            {
                return false;
            }

            for (int i = 0; i < _matica.GetLength(0); i++)
            {
                for (int j = 0; j < _matica.GetLength(1); j++)
                {
                    if (!object.Equals(_matica[i, j], other[i, j]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The output starts with a line break, then has one line per row with a tab after each
        /// cell.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine();
            for (int i = 0; i < _matica.GetLength(0); i++)
            {
                for (int j = 0; j < _matica.GetLength(1); j++)
                {
                    sb.AppendFormat("{0}\t", _matica[i, j]);
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }

    [Serializable]
    public class MaticaPK<T> : Matica<T>
    {
        /// <summary>
        /// One column per basic fixed code, nine in ZakladnePevneKody, in the order PevnyKodToIndex
        /// gives them.
        /// </summary>
        public MaticaPK(int riadkov) : base(riadkov, PevneKodyHelper.ZakladnePevneKody.Length) { }
        public MaticaPK(int riadkov, T implicitnaHodnota) : base(riadkov, PevneKodyHelper.ZakladnePevneKody.Length, implicitnaHodnota) { }

        /// <summary>
        /// Codes outside the basic set map to -1, so using one here throws
        /// IndexOutOfRangeException.
        /// </summary>
        public T this[int riadok, PevneKody pevnyKod]
        {
            get
            {
                return _matica[riadok, PevneKodyHelper.PevnyKodToIndex(pevnyKod)];
            }
            set
            {
                _matica[riadok, PevneKodyHelper.PevnyKodToIndex(pevnyKod)] = value;
            }
        }
    }

    [Serializable]
    public class MaticaCisel<T> : Matica<T>
     where T : ICislo<T>
    {
        public MaticaCisel(int riadkov, int stlpcov) : base(riadkov, stlpcov) { }
        public MaticaCisel(int riadkov, int stlpcov, T implicitnaHodnota) : base(riadkov, stlpcov, implicitnaHodnota) { }

        /// <summary>
        /// Both operands must have equal dimensions. The result starts as a default-filled grid of
        /// the same size, and each cell becomes a[i, j].Pripocitaj(b[i, j]).
        /// </summary>
        public static MaticaCisel<T> operator +(MaticaCisel<T> a, MaticaCisel<T> b)
        {
            if (a.Riadkov != b.Riadkov || a.Stlpcov != b.Stlpcov)
            {
                throw new InvalidOperationException("Nie je mozne spocitavat matice roznych rozmerov.");
            }

            MaticaCisel<T> result = new MaticaCisel<T>(a.Riadkov, a.Stlpcov);

            for (int i = 0; i < a.Riadkov; i++)
            {
                for (int j = 0; j < a.Stlpcov; j++)
                {
                    result[i, j] = a[i, j].Pripocitaj(b[i, j]);
                }
            }

            return result;
        }

        public static MaticaCisel<T> operator -(MaticaCisel<T> a, MaticaCisel<T> b)
        {
            if (a.Riadkov != b.Riadkov || a.Stlpcov != b.Stlpcov)
            {
                throw new InvalidOperationException("Nie je mozne odpocitavat matice roznych rozmerov.");
            }

            MaticaCisel<T> result = new MaticaCisel<T>(a.Riadkov, a.Stlpcov);

            for (int i = 0; i < a.Riadkov; i++)
            {
                for (int j = 0; j < a.Stlpcov; j++)
                {
                    result[i, j] = a[i, j].Odpocitaj(b[i, j]);
                }
            }

            return result;
        }

        /// <summary>
        /// Multiplies cell by cell, not as a matrix product: cell [0, 1] of the result depends only
        /// on cell [0, 1] of a and of b.
        /// </summary>
        public static MaticaCisel<T> operator *(MaticaCisel<T> a, MaticaCisel<T> b)
        {
            if (a.Riadkov != b.Riadkov || a.Stlpcov != b.Stlpcov)
            {
                throw new InvalidOperationException("Nie je mozne odpocitavat matice roznych rozmerov.");
            }

            MaticaCisel<T> result = new MaticaCisel<T>(a.Riadkov, a.Stlpcov);

            for (int i = 0; i < a.Riadkov; i++)
            {
                for (int j = 0; j < a.Stlpcov; j++)
                {
                    result[i, j] = a[i, j].Vynasob(b[i, j]);
                }
            }

            return result;
        }

        /// <summary>
        /// Each cell is a[i, j].Vydel(b[i, j]), so what a zero divisor does depends on the element
        /// type's Vydel.
        /// </summary>
        public static MaticaCisel<T> operator /(MaticaCisel<T> a, MaticaCisel<T> b)
        {
            if (a.Riadkov != b.Riadkov || a.Stlpcov != b.Stlpcov)
            {
                throw new InvalidOperationException("Nie je mozne odpocitavat matice roznych rozmerov.");
            }

            MaticaCisel<T> result = new MaticaCisel<T>(a.Riadkov, a.Stlpcov);

            for (int i = 0; i < a.Riadkov; i++)
            {
                for (int j = 0; j < a.Stlpcov; j++)
                {
                    result[i, j] = a[i, j].Vydel(b[i, j]);
                }
            }

            return result;
        }
    }

    [Serializable]
    public class MaticaPKCisel<T> : MaticaCisel<T> where T : ICislo<T>
    {
        /// <summary>
        /// Same nine-column layout and code indexer as MaticaPK, with the arithmetic of
        /// MaticaCisel.
        /// </summary>
        public MaticaPKCisel(int riadkov) : base(riadkov, PevneKodyHelper.ZakladnePevneKody.Length) { }
        public MaticaPKCisel(int riadkov, T implicitnaHodnota) : base(riadkov, PevneKodyHelper.ZakladnePevneKody.Length, implicitnaHodnota) { }

        public T this[int riadok, PevneKody pevnyKod]
        {
            get
            {
                return _matica[riadok, PevneKodyHelper.PevnyKodToIndex(pevnyKod)];
            }
            set
            {
                _matica[riadok, PevneKodyHelper.PevnyKodToIndex(pevnyKod)] = value;
            }
        }
    }
}
