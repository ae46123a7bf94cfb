/*
 * One line with its number fields, validity period and its connections.
 */
using System;

namespace JdfKal.AnalyzaJDF
{
    public class Linka
    {
        public string Cislo;
        public string CisloX;
        public DateTime PlatiOd;
        public DateTime PlatiDo;
        public SpojCollection Spoje = new SpojCollection();
    }
}
