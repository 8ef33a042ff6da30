/*
 * Shows the person's points grouped by period, plus a star-rank flag taken from the school's app
 * configuration. On every appearance DisplayPoints fetches the points and reads the configuration
 * for Settings.SchoolCode. It then builds one group per period name and sets NoData when there are
 * no groups.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile
{
    public class PeriodPointsPageModel : BasePageModel
    {
        readonly ISchoolService _schoolService;
        readonly IPersonService _personService;
        ObservableCollection<Grouping<string, PersonPointView>> _pointsGrouped;
        bool _noData = false;
        bool _showStarRank = false;

        async Task DisplayPoints()
        {
            var periodPoints = await _personService.GetRemotePersonPoints();

            // Reset first, so a true left over from an earlier appearance does not remain when the
            // configuration is missing or turns star rank off.
            ShowStarRank = false;
            var appConfiguration = await _schoolService.GetAppConfiguration(Settings.SchoolCode);
            if (appConfiguration.IsNotNull() && appConfiguration.ShowStarRank)
                ShowStarRank = true;

            // Period names are upper-cased before grouping, so "Term 1" and "TERM 1" fall into one
            // group keyed "TERM 1". Groups keep the order in which each period first appears in
            // Items.
            var pointsGrouped = periodPoints
                                .Items
                                .GroupBy(item => item.PeriodName.ToUpper())
                                .Select(pointsGroup => new Grouping<string, PersonPointView>(pointsGroup.Key, pointsGroup));
            PointsGrouped = new ObservableCollection<Grouping<string, PersonPointView>>(pointsGrouped);
            // No items means no groups, so NoData becomes true.
            NoData = !PointsGrouped.Any();
        }

        public PeriodPointsPageModel(ISchoolService schoolService, IPersonService personService)        
        {
            _schoolService = schoolService;
            _personService = personService;
        }

        public ObservableCollection<Grouping<string, PersonPointView>> PointsGrouped
        {
            get => _pointsGrouped;
            set
            {
                if (Equals(_pointsGrouped, value))
                    return;

                _pointsGrouped = value;
                NotifyPropertyChanged();
            }
        }

        public bool NoData
        {
            get => _noData;
            set
            {
                if (_noData == value)
                    return;

                _noData = value;
                NotifyPropertyChanged();
            }
        }

        public bool ShowStarRank
        {
            get => _showStarRank;
            set
            {
                if (_showStarRank == value)
                    return;

                _showStarRank = value;
                NotifyPropertyChanged();
            }
        }

        public override async void ViewIsAppearing()
        {
            await DisplayPoints();
        }
    }
}
