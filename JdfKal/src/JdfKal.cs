/*
 * A WPF window shows the data that Analyza loads from a chosen folder, and for the selected
 * connection it shows its note and a month-by-month calendar. The window's DataContext is an
 * Analyza built with the folder saved in user settings. Picking a new folder saves it and
 * reassigns Adresar, which reloads the data. A change of selection pushes the connection's day set
 * and its line's validity range into CalendarGrid's Dni property. Dni builds one item per month
 * and updates two converters that tell whether a date is an operating day or a holiday.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using JdfKal.AnalyzaJDF;
using KalendarNamespace;
using GalsaRa;

namespace JdfKal
{
    public partial class App : Application
    {
    }

    public partial class Window1 : Window
    {

        public Window1()
        {
            InitializeComponent();
            // Setting Adresar in the initializer runs the whole load before the window shows,
            // using the folder saved from the last session.
            DataContext = new Analyza() { Adresar = Properties.Settings.Default.Adresar };
            Loaded += Window1_Loaded;
        }

        private void Window1_Loaded(object sender, RoutedEventArgs e)
        {
            // Selects the first connection when there are items and none is selected, so the
            // calendar is filled at start.
            if (lbSpoje.Items.Count > 0 && lbSpoje.SelectedIndex < 0)
            {
                lbSpoje.SelectedIndex = 0;
            }
        }

        public Analyza Analyza { get {return DataContext as Analyza;} set { DataContext = value; } }

        private void btnOtvor_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog od = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (!string.IsNullOrEmpty(Analyza.Adresar))
                {
                    od.SelectedPath = Analyza.Adresar;
                }
            
                if (od.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

                // The path is saved before loading, so it is kept for the next start even if the
                // load reports errors.
                Properties.Settings.Default.Adresar = od.SelectedPath;
                Properties.Settings.Default.Save();
            }

            // A folder equal to the current one does not reload, since the Adresar setter ignores
            // unchanged values.
            Analyza.Adresar = Properties.Settings.Default.Adresar;

            if (lbSpoje.Items.Count > 0 && lbSpoje.SelectedIndex < 0)
            {
                lbSpoje.SelectedIndex = 0;
            }
    }

        private void lbSpoje_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Spoj spoj = lbSpoje.SelectedItem as Spoj;

            // spoj is read now, so the queued Background work shows the item selected when the
            // event fired.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    
                    tbPoznamka.Text = (spoj != null) ? spoj.Poznamka : null;
                    // Null clears the calendar; otherwise the day set is wrapped with the line's
                    // validity range, which sets the months shown.
                    kalendar.Dni = (spoj != null) ? new CalendarGrid.DateSetExt(){DateSet=spoj.Kalendar,Od=spoj.Linka.PlatiOd,Do=spoj.Linka.PlatiDo} : null;
                }));
        }

    }

    public partial class CalendarGrid : UserControl
    {
        public static readonly DependencyProperty DniProperty =
            DependencyProperty.Register("Dni", typeof(DateSetExt), typeof(CalendarGrid), new FrameworkPropertyMetadata(null, OnDniZmenene));

        public CalendarGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Example: Od in mid-January and Do in early March give prvyMesiac as 1 January and
        /// poslednyMesiac as 31 March, so three month items are built. The converters are resources
        /// of this control, so their new state affects every binding that uses them.
        /// </summary>
        private static void OnDniZmenene(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CalendarGrid calendarGrid = (CalendarGrid)d;
            List<KalendarPolozka> kPolozky = new List<KalendarPolozka>();
            
            if (calendarGrid.Dni != null)
            {
                DateSet set = calendarGrid.Dni.DateSet;

                DateTime prvyMesiac = new DateTime(calendarGrid.Dni.Od.Year, calendarGrid.Dni.Od.Month, 1);
                DateTime poslednyMesiac = new DateTime(calendarGrid.Dni.Do.Year, calendarGrid.Dni.Do.Month, 1).AddMonths(1).AddDays(-1);

                (calendarGrid.FindResource("oznaceneDniConverter") as OznaceneDniConverter).Dni = set;
                (calendarGrid.FindResource("sviatkyConverter") as SviatkyConverter).NastavSviatky(prvyMesiac, poslednyMesiac);

                for (DateTime dt = prvyMesiac; dt <= poslednyMesiac; dt = dt.AddMonths(1))
                {
                    kPolozky.Add(new KalendarPolozka(new DateTime(dt.Year, dt.Month, 1)));
                }
            }

            // An empty list when Dni is null, which clears the grid.
            calendarGrid.itemsControlKalendare.ItemsSource = kPolozky;
        }

        public DateSetExt Dni
        {
            get { return (DateSetExt)GetValue(DniProperty); }
            set { SetValue(DniProperty, value); }
        }

        public class DateSetExt
        {
            public DateSet DateSet { get; set; }
            public DateTime Od { get; set; }
            public DateTime Do { get; set; }
        }

        private class KalendarPolozka
        {
            public KalendarPolozka(DateTime od)
            {
                this.Od = od;
                // The first day of the next month minus one day gives the last day of this month.
                this.Do = new DateTime(od.Year, od.Month, 1).AddMonths(1).AddDays(-1);
            }

            public DateTime Od { get; set; }
            public DateTime Do { get; set; }
        }
    }

    public class OznaceneDniConverter : IValueConverter
    {
        public DateSet Dni { get; set; }

        /// <summary>
        /// False when no set is assigned; value must be a DateTime or the cast throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        { return Dni != null && Dni.Contains((DateTime)value); }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        { throw new NotSupportedException(); }
    }

    public class SviatkyConverter : IValueConverter
    {
        public DateSet Dni { get; set; }

        DateTime _nastaveneOd = new DateTime();
        DateTime _nastaveneDo = new DateTime();

        public void NastavSviatky(DateTime datumOd, DateTime datumDo)
        {
            // Holidays are recomputed only when the range differs from the last call.
            if (datumOd == _nastaveneOd && datumDo == _nastaveneDo) return;
            Dni = new DateSet(Utils.DajSviatky(datumOd, datumDo, false, true));
            _nastaveneOd = datumOd;
            _nastaveneDo = datumDo;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Dni != null && Dni.Contains((DateTime)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
