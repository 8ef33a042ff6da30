/*
 * Holds a static, process-wide map from page-model types to popup page types. RegisterModelMapping
 * fills the map, and ResolvePopupPageModel reads it and builds the popup through ServiceHelper.
 * BindingPageModel separately gets a page model from ServiceHelper, initializes it with the given
 * data and sets it as the page's binding context.
 */
using System;
using System.Collections.Generic;
using MellaLio.Mobile.Helpers;
using Microsoft.Maui.Controls;
using Mopups.Pages;

namespace MellaLio.Mobile.Services
{
    public static class NavigationService
    {
        static readonly Dictionary<Type, Type> _mappings;

        static NavigationService()
        {
            _mappings = new Dictionary<Type, Type>();
        }


        /// <summary>
        /// TryAdd keeps the first mapping for a type, so registering the same view model again is
        /// ignored rather than overwriting or throwing.
        /// </summary>
        public static void RegisterModelMapping(Type viewModel, Type popup)
        {
            _mappings.TryAdd(viewModel, popup);
        }

        public static PopupPage ResolvePopupPageModel(Type pageModel)
        {
            // An unregistered type fails with KeyNotFoundException instead of returning null.
            if (!_mappings.ContainsKey(pageModel))
            {
                throw new KeyNotFoundException($"No map for ${pageModel} was found on navigation _mappings");
            }

            return GetPopupPage(_mappings[pageModel]);
        }

        public static void BindingPageModel(object data, Page page, Type pageModelType, BasePageModel previousPageModel = null)
        {
            var viewModel = ServiceHelper.GetViewModel(pageModelType);

            // Returns without binding when there is no page or ServiceHelper gives no view model;
            // a view model that is not a BasePageModel is also never bound.
            if(page == null || viewModel == null)
            {
                return;
            }

            if (viewModel is BasePageModel basePageModel)
            {
                if(previousPageModel != null)
                {
                    basePageModel.PreviousPageModel = previousPageModel;
                }
                // Init runs before BindingContext is set, so the page first binds to an already
                // initialized model.
                basePageModel.Init(data);
                page.BindingContext = basePageModel;
            }
        }

        static PopupPage GetPopupPage(Type pageType)
        {
            return ServiceHelper.GetPopupPage(pageType);
        }
    }
}
