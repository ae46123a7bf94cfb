/*
 * Loads a folder of JDF timetable text files into lines and their connections, and works out each
 * connection's calendar of operating days. Setting Adresar or Preferencia runs Nacitaj. Nacitaj
 * reads the version first and then the lines, and then takes one of two paths. With SpojDat it
 * reads ready-made day strings from spojdat.txt. Otherwise it reads fixed codes, connections and
 * time codes and builds the calendars through GalsaRa. A Hashtable keyed by line number, plus an
 * extra field in two versions, maps each row of the later files to its line's index in the list.
 * Errors are shown in message boxes instead of being thrown.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using KalendarNamespace;
using GalsaRa;

namespace JdfKal.AnalyzaJDF
{
    public class Analyza : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _adresar = string.Empty;
        private PreferenciaTyp _preferencia;
        private string _verziaJDF;
        private ObservableCollection<Linka> _linky = new ObservableCollection<Linka>();
        private Spoj _oznacenySpoj;
        /// <summary>
        /// Null until the first load that does not use SpojDat; each such load replaces it with a
        /// new list.
        /// </summary>
        private List<PKOD> _pevneKody;


        #region Staticke metody

        /// <summary>
        /// Both helpers show modal boxes, so a load stops at each error until the user closes the
        /// box.
        /// </summary>
        private static void MsgBoxErr(string text) { MessageBox.Show(text, "Chyba", MessageBoxButton.OK, MessageBoxImage.Error); }
        private static void MsgBoxWarn(string text) { MessageBox.Show(text, "Upozornenie", MessageBoxButton.OK, MessageBoxImage.Warning); }

        #endregion

        #region Properties

        /// <summary>
        /// Any different string triggers a full reload, even one naming the same folder with other
        /// spelling; assigning the current value does nothing.
        /// </summary>
        public string Adresar
        {
            get { return _adresar; }
            set
            {
                if (_adresar != value)
                {
                    _adresar = value;
                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Adresar"));
                    Nacitaj();
                }
            }
        }

        /// <summary>
        /// Changing the preference rereads the same folder by the other path.
        /// </summary>
        public PreferenciaTyp Preferencia
        {
            get { return _preferencia; }
            set
            {
                if (_preferencia != value)
                {
                    _preferencia = value;
                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("Preferencia"));
                    Nacitaj();
                }
            }
        }

        /// <summary>
        /// Gives empty text, not null, when nothing is selected.
        /// </summary>
        public string Poznamka { get { return (OznacenySpoj == null) ? "" : OznacenySpoj.Poznamka; } }
        /// <summary>
        /// Flattened in line order and recomputed on every read, so it also shows connections added
        /// to lines after Linky was assigned.
        /// </summary>
        public IEnumerable<AnalyzaJDF.Spoj> Spoje { get { return _linky.SelectMany(l => l.Spoje); } }

        /// <summary>
        /// The setter raises both Linky and Spoje, because Spoje is derived from the lines.
        /// </summary>
        public ObservableCollection<AnalyzaJDF.Linka> Linky { get { return _linky; } set { _linky = value; if (PropertyChanged != null) {PropertyChanged(this,new PropertyChangedEventArgs("Linky"));
        PropertyChanged(this, new PropertyChangedEventArgs("Spoje"));} } }

        public string VerziaJDF
        {
            get { return _verziaJDF; }
            set
            {
                if (_verziaJDF != value)
                {
                    _verziaJDF = value;
                    if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("VerziaJDF"));
                }
            }
        }

        public Spoj OznacenySpoj
        {
            get { return _oznacenySpoj; }
            set
            {
                if (_oznacenySpoj == value) return;
                _oznacenySpoj = value;
            }
        }

        public List<PKOD> PevneKody { get { return _pevneKody; } }

        #endregion

        /// <summary>
        /// Order matters: the version sets the expected field counts in every later file, and fixed
        /// codes and time codes must be loaded before calendars are built from them. If the version
        /// or the lines fail, the method returns and no connection step runs.
        /// </summary>
        private void Nacitaj()
        {
            if (!NacitajVerziu()) return;

            List<Linka> temp;
            Hashtable ht;

            // ht maps each line key to its index in temp; the later readers use it to find the
            // line for a row.
            if (!NacitajLinky(out ht, out temp)) return;

            if (Preferencia == PreferenciaTyp.SpojDat)
            {
                NacitajSpojDat(ht, temp);
            }
            else
            {
                NacitajPevneKody();
                NacitajSpoje(ht, temp);
                NacitajCasKody(ht, temp);
                NacitajKalendareZCasKody(temp);
            }

            // Reassigning Linky raises Linky and Spoje again, now that connections and calendars
            // have been filled into the lines that NacitajLinky already published.
            Linky = new ObservableCollection<Linka>(temp);
        }

        /// <summary>
        /// Needs NacitajPevneKody and NacitajCasKody to have run, since GetWeekDays reads
        /// _pevneKody and tcs holds the time-code marks.
        /// </summary>
        private void NacitajKalendareZCasKody(IEnumerable<AnalyzaJDF.Linka> linky)
        {
            DateSet dset;
            foreach (AnalyzaJDF.Linka lin in linky)
            {
                foreach(Spoj s in lin.Spoje)
                {
                    // Passes the line's validity range, the holidays in that range, the fixed-code
                    // markings and the time-code marks; the DateSet that comes out becomes the
                    // connection's calendar.
                    GalsaRa.GalsaRa.GetBitmap(s.Linka.PlatiOd, s.Linka.PlatiDo,new DateSet(Utils.DajSviatky(s.Linka.PlatiOd,s.Linka.PlatiDo,false,false)),GetWeekDays(s), s.tcs.ToArray(), out dset);
                    s.Kalendar=dset;
                }
            }
        }

        /// <summary>
        /// Returns false, with a message shown, when the file is missing or any row is malformed;
        /// the lines read so far are then not published.
        /// </summary>
        private bool NacitajLinky(out Hashtable htLines, out List<Linka> linky)
        {
            StreamReader file = null;
            htLines = new Hashtable();
            linky = new List<Linka>();
            try
            {
                // Read with the Windows-1250 code page, like the other data files.
                file = new StreamReader(System.IO.Path.Combine(Adresar,"Linky.txt"),Encoding.GetEncoding(1250));
                string str;
                while ((str = file.ReadLine()) != null)
                {
                    string[] pol;
                    int poc = JDFUtils.ParseJDFString(str, out pol);
                    // Expected field count per version: 12 for JDFVERZIA_19X, 17 for
                    // JDFVERZIA_111, 10 for any other value; one bad row aborts the whole file.
                    if (VerziaJDF == JDFUtils.JDFVERZIA_19X)
                    {
                        if (poc != 12) throw new Exception("Chyba: Nesprávny formát súboru (Očakávaných 12 položiek)!");
                    }
                    else if (VerziaJDF == JDFUtils.JDFVERZIA_111)
                    {
                        if (poc != 17) throw new Exception("Chyba: Nesprávny formát súboru (Očakávaných 17 položiek)!");
                    }
                    else
                    {
                        if (poc != 10) throw new Exception("Nesprávny formát súboru linky.txt (Očakávaných 10 položiek)!");
                    }

                    Linka lin = new Linka() { Cislo = pol[0] };
                    if (VerziaJDF == JDFUtils.JDFVERZIA_19X)
                    {
                        lin.CisloX = pol[11];
                    }
                    else if (VerziaJDF == JDFUtils.JDFVERZIA_111)
                    {
                        lin.CisloX = pol[16];
                    }
                    // Validity dates sit in fields 13 and 14 for JDFVERZIA_111 and in fields 8 and
                    // 9 for the others.
                    lin.PlatiOd = JDFUtils.GetDateFromStr(pol[(VerziaJDF==JDFUtils.JDFVERZIA_111)?13:8]);
                    lin.PlatiDo = JDFUtils.GetDateFromStr(pol[(VerziaJDF==JDFUtils.JDFVERZIA_111)?14:9]);

                    // Hashtable.Add throws on a duplicate key, so two rows with the same line
                    // number and extra field abort the load.
                    htLines.Add(lin.Cislo + lin.CisloX, linky.Count);
                    linky.Add(lin);
                }

                // Published at once, so the view shows the lines even if a later file fails.
                Linky = new ObservableCollection<Linka>(linky);

            }
            catch(Exception e)
            {
                MsgBoxErr(e.Message);
                return false;
            }
            finally
            {
                if (file != null) file.Close();
            }

            return true;
        }

        private void NacitajPevneKody()
        {
            StreamReader file = null;
            try
            {
                // The list is emptied first, so a folder without this file keeps no codes of the
                // last one.
                _pevneKody = new List<PKOD>();
                file = new StreamReader(System.IO.Path.Combine(Adresar, "PevnyKod.txt"), Encoding.GetEncoding(1250));
                string str;
                while ((str = file.ReadLine()) != null)
                {
                    // Blank lines are skipped here; the other readers have no such check.
                    if (str.Trim().Length == 0) continue;
                    string[] pol;
                    int pocetPol = JDFUtils.ParseJDFString(str, out pol);
                    if (pocetPol != 3) throw new Exception("Nesprávny formát súboru PevnyKod (Očakávané 3 položky)!");

                    // Only the first character of the second field is kept as the marking. An
                    // empty field or a non-numeric index throws and ends the read, and the codes
                    // added so far stay in the list.
                    _pevneKody.Add(new PKOD() { index = int.Parse(pol[0]), oznacenie = pol[1][0], text = pol[2] });
                }
            }
            catch (Exception e)
            {
                MsgBoxErr(string.Format("Chyba počas načítania súboru 'PevnyKod'.\n\n{0}", e.Message));
            }
            finally
            {
                if (file != null) file.Close();
            }
        }

        private void NacitajSpoje(Hashtable htLines, List<Linka> linky)
        {
            StreamReader file = null;
            try
            {
                file = new StreamReader(System.IO.Path.Combine(Adresar, "Spoje.txt"), Encoding.GetEncoding(1250));

                string str;
                while ((str = file.ReadLine()) != null)
                {
                    string[] pol;
                    int poc = JDFUtils.ParseJDFString(str, out pol);
                    if (VerziaJDF == JDFUtils.JDFVERZIA_19X)
                    {
                        if (poc != 13) throw new Exception("Chyba: Nesprávny formát súboru (Očakávaných 13 položiek)!");
                    }
                    else if (VerziaJDF == JDFUtils.JDFVERZIA_111)
                    {
                        if (poc != 14) throw new Exception("Chyba: Nesprávny formát súboru (Očakávaných 14 položiek)!");
                    }
                    else
                    {
                        if (poc != 12) throw new Exception("Nesprávny formát súboru linky.txt (Očakávaných 12 položiek)!");
                    }

                    // The key is built the same way as in NacitajLinky; the extra field is at
                    // index 12 for JDFVERZIA_19X and 13 for JDFVERZIA_111.
                    string key = pol[0];
                    if (VerziaJDF == JDFUtils.JDFVERZIA_19X)
                    {
                        key += pol[12];
                    }
                    else if (VerziaJDF == JDFUtils.JDFVERZIA_111)
                    {
                        key += pol[13];
                    }

                    // Rows whose line is not in the table are skipped without a message.
                    if (htLines.ContainsKey(key))
                    {
                        int ind = (int)htLines[key];
                        AnalyzaJDF.Spoj spoj = new AnalyzaJDF.Spoj(linky[ind], pol[1]);
                        spoj.PK = new StringCollection();

                        // Code fields start at index 2: ten fields, or eleven for JDFVERZIA_111,
                        // so the loop reads pol[2] to pol[11] or pol[2] to pol[12]. Empty fields
                        // are dropped, so PK holds only the codes that are given.
                        for (int i = 0; i < ((VerziaJDF == JDFUtils.JDFVERZIA_111) ? 11 : 10); i++)
                        {
                            if (pol[2 + i].Length > 0)
                                spoj.PK.Add(pol[2 + i]);
                        }

                        linky[ind].Spoje.Add(spoj);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure stops the read, but the connections added so far stay, and Nacitaj
                // goes on to the next step.
                MsgBoxErr(string.Format("Chyba počas načítania súboru 'Spoje'.\n\n{0}", e.Message));
            }
            finally
            {
                if (file != null) file.Close();
            }
        }

        private void NacitajCasKody(Hashtable htLines, List<Linka> linky)
        {
            StreamReader file = null;
            try
            {
                file = new StreamReader(System.IO.Path.Combine(Adresar, "CasKody.txt"),Encoding.GetEncoding(1250));
                string str;

                while ((str = file.ReadLine()) != null)
                {
                    string[] pol;
                    int poc = JDFUtils.ParseJDFString(str, out pol);

                    // Nine fields for JDFVERZIA_19X and JDFVERZIA_111, eight otherwise; in the
                    // first two the line's extra field is in position 8.
                    if (VerziaJDF == JDFUtils.JDFVERZIA_19X || VerziaJDF == JDFUtils.JDFVERZIA_111) { if (poc != 9) throw new Exception("Nesprávny formát súboru. (Očakávaných 9 položiek.)"); }
                    else if(VerziaJDF != JDFUtils.JDFVERZIA_19X) { if (poc != 8) throw new Exception("Nesprávny formát súboru. (Očakávaných 8 položiek.)"); }
                    string key = pol[0];
                    if (VerziaJDF == JDFUtils.JDFVERZIA_19X || VerziaJDF == JDFUtils.JDFVERZIA_111)
                    {
                        key+= pol[8];
                    }

                    if (htLines.ContainsKey(key))
                    {
                        int indLinka = (int)htLines[key];
                        // The connection is found by its number in pol[1]; rows for a connection
                        // that is not loaded are dropped.
                        int indSpoj = linky[indLinka].Spoje.IndexOf(pol[1]);
                        if (indSpoj > -1)
                        {
                            // Markings that contain any of these characters are kept as text notes
                            // with the text from field 7; they never become calendar marks.
                            if (pol[3].IndexOfAny(new char[] { 'O', 'm', 'M', '[', 'p' }) > -1) //metoda vracia index ak je prvok v stringu
                            {
                                AnalyzaJDF.TEXT_CKOD temp;
                                temp.oznacenie = pol[3];
                                temp.text = pol[7];
                                linky[indLinka].Spoje[indSpoj].text_cs.Add(temp);
                            }
                            else if (pol[4].IndexOfAny(new char[] { '1', '2', '3', '4', '5', '6', '7', '8' }) > -1)
                            {
                                // Otherwise, a type field that contains any digit from 1 to 8 adds
                                // a mark dated from fields 5 and 6. Rows that match neither case
                                // are dropped.
                                GalsaRa.GalsaRa.NegativeMarkType t = GalsaRa.GalsaRa.NegativeMarkType.Runs;
                                // Only the first character selects the type. A digit found later
                                // in the field falls back to Runs.
                                switch (pol[4][0])
                                {
                                    case '1': t = GalsaRa.GalsaRa.NegativeMarkType.Runs; break;
                                    case '2': t = GalsaRa.GalsaRa.NegativeMarkType.RunsAlso; break;
                                    case '3': t = GalsaRa.GalsaRa.NegativeMarkType.RunsOnly; break;
                                    case '4': t = GalsaRa.GalsaRa.NegativeMarkType.RunsNot; break;
                                    case '5': t = GalsaRa.GalsaRa.NegativeMarkType.RunsOddWeeks; break;
                                    case '6': t = GalsaRa.GalsaRa.NegativeMarkType.RunsEvenWeeks; break;
                                    case '7': t = GalsaRa.GalsaRa.NegativeMarkType.RunsOddWeeksFromTo; break;
                                    case '8': t = GalsaRa.GalsaRa.NegativeMarkType.RunsEvenWeeksFromTo; break;
                                    default: break;
                                }
                                linky[indLinka].Spoje[indSpoj].tcs.Add(new GalsaRa.GalsaRa.NegativeMark(t,JDFUtils.GetDateFromStr(pol[5]),JDFUtils.GetDateFromStr(pol[6])));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MsgBoxErr(string.Format("Chyba počas načítania súboru 'CasKody'.\n\n{0}", e.Message));
            }
            finally
            {
                if (file != null) file.Close();
            }
        }

        /// <summary>
        /// Reads the whole file with StreamReader's default encoding, trims it and takes the first
        /// field as the version. A missing file or no fields returns false, which stops Nacitaj.
        /// </summary>
        private bool NacitajVerziu()
        {
            StreamReader file = null;
            try
            {
                file = new StreamReader(System.IO.Path.Combine(Adresar,"VerzeJDF.txt"));
                string[] pol;
                if (JDFUtils.ParseJDFString(file.ReadToEnd().Trim(), out pol) < 1)
                {
                    MsgBoxErr("Chyba: Nesprávny formát súboru VerzeJDF.txt!");
                    return false;

                }
                VerziaJDF = pol[0];
            }
            catch (Exception e)
            {
                MsgBoxErr(e.Message);
                return false;
            }
            finally
            {
                if (file != null) file.Close();
            }

            return true;
        }

        private void NacitajSpojDat(Hashtable htLines, List<Linka> linky)
        {
            StreamReader file = null;

            try
            {
                file = new StreamReader(System.IO.Path.Combine(Adresar, "spojdat.txt"), Encoding.GetEncoding(1250));

                string logStr = "";
                string str;

                while ((str = file.ReadLine()) != null)
                {
                    string[] pol;
                    int poc = JDFUtils.ParseJDFString(str, out pol);
                    // Three fields, or four for JDFVERZIA_19X, where the fourth is the line's
                    // extra field used in the key.
                    if (VerziaJDF != JDFUtils.JDFVERZIA_19X && poc != 3) throw new Exception("Nesprávny formát súboru. (Očakávané 3 položky.)");
                    if (VerziaJDF == JDFUtils.JDFVERZIA_19X && poc != 4) throw new Exception("Nesprávny formát súboru. (Očakávané 4 položky.)");

                    string key = pol[0];
                    if (VerziaJDF == JDFUtils.JDFVERZIA_19X)
                    {
                        key += pol[3];
                    }
                    if (htLines.ContainsKey(key))
                    {
                        int ind = (int)htLines[key];
                        AnalyzaJDF.Linka lin = linky[ind];
                        // Each row creates a new connection under its line; existing connections
                        // are not looked up, so a repeated row gives a second connection.
                        AnalyzaJDF.Spoj spoj = new AnalyzaJDF.Spoj(lin, pol[1]);
                        lin.Spoje.Add(spoj);

                        int indSpoj = lin.Spoje.Count - 1;
                        if (indSpoj > -1)
                        {
                            // The calendar comes straight from the day string in pol[2] over the
                            // line's validity range, with no fixed or time codes involved.
                            lin.Spoje[indSpoj].Kalendar=DateSetFromString(pol[2],lin.PlatiOd,lin.PlatiDo);
                        }
                        else
                        {
                            logStr += string.Format("Nenájdený spoj {0}/{1}.\n", key, pol[1]);
                        }
                    }
                    else
                    {
                        // Unknown lines are collected, not thrown, so the rest of the file still
                        // loads.
                        logStr += string.Format("Nenájdená linka {0}.\n", key);
                    }
                }
                // Shown once after all rows are read; an exception skips it and only the error
                // appears.
                if (logStr.Length > 0) MsgBoxWarn(logStr);
            }
            catch (Exception ex)
            {
                MsgBoxErr(ex.Message);
            }
            finally
            {
                if (file != null) file.Close();
            }
        }
        
        /// <summary>
        /// Each character stands for one day from dtOd, and '1' marks a day of operation. Example:
        /// dtOd on the 1st and dtDo on the 3rd give dni = 3, so "1011" is cut to three characters
        /// and yields the 1st and the 3rd. Null, empty or a reversed range gives an empty set.
        /// </summary>
        private static DateSet DateSetFromString(string s, DateTime dtOd, DateTime dtDo)
        {
            if (String.IsNullOrEmpty(s)) return new DateSet();
            int dni = (dtDo.Date - dtOd.Date).Days + 1;
            List<DateTime> dates = new List<DateTime>();
            for (int i = 0; i < Math.Min(s.Length,dni); i++)
            {
                if (s[i] == '1')
                {
                    dates.Add(dtOd.AddDays(i));
                }
            }
            return new DateSet(dates);
        }

        /// <summary>
        /// Linear search that returns the marking of the first code with this index, or '0' when
        /// none has it.
        /// </summary>
        private char GetOznaceniePKodu(int ind)
        {
            for (int i = 0; i < _pevneKody.Count; i++)
            {
                if (_pevneKody[i].index == ind) return _pevneKody[i].oznacenie;
            }
            return '0';
        }

        /// <summary>
        /// Builds one marking character per numeric code in PK, in order. Example: for PK
        /// {"2","A","5"}, where only 5 is in the table, "A" is skipped and the result is '0'
        /// followed by code 5's marking.
        /// </summary>
        private string GetWeekDays(AnalyzaJDF.Spoj con)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string s in con.PK)
            {
                // A code field that is not numeric is skipped, as no code answers it.
                int x;
                if (!int.TryParse(s, out x)) continue;
                sb.Append(GetOznaceniePKodu(x));
            }

            return sb.ToString();
        }
    }
}
