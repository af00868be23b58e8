/*
 * A NumbersModel that also owns a second, separate NumbersModel for parameter selection.
 * Initialize fills both from the same parameters.
 */
using MvvmCross.ViewModels;
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Numbers
{
    public class ParametersSelectorNumbersModel : NumbersModel
    {
        public NumbersModel ParameterSelectorModel { get; private set; }

        public ParametersSelectorNumbersModel() : base()
        {
            ParameterSelectorModel = new NumbersModel();
        }

        public override void Initialize(IList<TMParameter> parameters, IPropertyInfoService propertyInfoService)
        {
            base.Initialize(parameters, propertyInfoService);

            // Each Initialize call builds its own ParameterTile objects, so the selector's tiles
            // keep state apart from this model's tiles.
            ParameterSelectorModel.Initialize(parameters, propertyInfoService);
        }
    }
}
