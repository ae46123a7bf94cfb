using System;
namespace GalsaRa.Struktury
{
  /// <summary>
  /// Obecné spočítateľné čísla. Nastavuje sa im hodnota, a pripočítavá odpočítava 
  /// potrebné zmeny. Napr čas, bitmapa, počet. 
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public interface ICislo<T>
  {
    /// <summary>
    /// Aktuálna hodnota
    /// </summary>
    T Hodnota { get; }

    /// <summary>
    /// pripočíta a vráti hodnotu
    /// </summary>
    /// <param name="b"></param>
    /// <returns>aktuálna hodnota</returns>
    T Pripocitaj(T b);

    /// <summary>
    /// odpočíta a vráti hodnotu
    /// </summary>
    /// <param name="b"></param>
    /// <returns>aktuálna hodnota</returns>
    T Odpocitaj(T b);

    /// <summary>
    /// vynásobí a vráti hodnotu
    /// </summary>
    /// <param name="b"></param>
    /// <returns></returns>
    T Vynasob(T b);

    /// <summary>
    /// vydelí a vráti hodnotu
    /// </summary>
    /// <param name="b"></param>
    /// <returns></returns>
    T Vydel(T b);
  }

  /// <summary>
  /// definuje pevné kódy podľa ktorých sa riadi doba spracovania
  /// </summary>
  [Flags]
  public enum PevneKody : short
  {
    Pondelky = 0x1,
    Utorky = 0x2,
    Stredy = 0x4,
    Stvrtky = 0x8,
    Piatky = 0x10,
    Soboty = 0x20,
    Nedele = 0x40,
    PracovneDni = 0x80,
    Sviatky = 0x100,

    Ziadny = 0,
    /// <summary>
    /// -1 has every bit set, so a bitwise test against it matches every flag.
    /// </summary>
    PodlaPotreby = -1,
    Denne = Pondelky | Utorky | Stredy | Stvrtky | Piatky | Soboty | Nedele,
    /// <summary>
    /// Despite the name, this holds only Monday to Friday.
    /// </summary>
    DniVTyzdni = Pondelky | Utorky | Stredy | Stvrtky | Piatky,
  }
}
