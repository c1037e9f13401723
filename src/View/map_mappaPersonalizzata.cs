/*
 * A map that shows view_PinHangover pins and sends marker clicks to its page. aggiornaMappa
 * replaces the pins and makes each pin's MarkerClicked call gestisciSelezionePin with that pin's
 * padre. That call reaches cp_MappaEventi.mostraEventoCarousel only when page is that page type.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Hangover.View
{
    public class map_mappaPersonalizzata : Map
    {
        public Page page;

        /// <summary>
        /// 360 / 2^13 = 360 / 8192 ≈ 0.0439 degrees. centraMappa uses it for both latitude and
        /// longitude.
        /// </summary>
        private double COEFFICIENTEMAPPA = 360d / Math.Pow(2d, 13d);

        public List<view_PinHangover> datasource = new List<view_PinHangover>();

        public map_mappaPersonalizzata(List<view_PinHangover> pins, ContentPage padre)
        {
            datasource = pins;
            page = padre;
        }

        public map_mappaPersonalizzata()
        {
        }

        public void aggiornaMappa(List<view_PinHangover> nuovi)
        {
            try
            {
                datasource = nuovi;
                Pins.Clear();
                foreach (view_PinHangover pin in datasource)
                {
                    pin.MarkerClicked += (sender, e) => gestisciSelezionePin(pin.padre);
                    Pins.Add(pin);
                }
            }
            catch (Exception)
            {
            }
        }

        public void centraMappa(double lat, double lon)
        {
            var span = new MapSpan(new Position(lat, lon), COEFFICIENTEMAPPA, COEFFICIENTEMAPPA);
            MoveToRegion(span);
        }

        public void gestisciSelezionePin(Hangover.Model.Evento evento)
        {
            if (page == null)
                return;

            string pageName = page.GetType().Name;
            if (pageName != null && pageName == "cp_MappaEventi")
            {
                (page as Hangover.Pagine.cp_MappaEventi).mostraEventoCarousel(evento);
                return;
            }

            // A null page returns above without acting, but any page type other than
            // cp_MappaEventi throws.
            throw new NotSupportedException();
        }
    }
}
