/*
 * Keeps one shared map from each region to its provinces, built when the instance is created from
 * two JSON resources embedded in the assembly, with Lazio and Roma kept as defaults. Provinces are
 * attached to regions by matching id_regione to the region id. Both types compare and hash by name
 * alone, so dictionary keys and name lookups work on names. The class also geocodes addresses
 * through Xamarin.Forms.Maps and finds the province nearest to a given location.
 */
using Geocoding = Xamarin.Forms.Maps;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Hangover.Sistema;
using Xamarin.Essentials;
using Location = Xamarin.Essentials.Location;
using System.IO;
using System.Reflection;

namespace Hangover.Mappamondo
{
    public class Mappamondo
    {

        public static double DISTANZA_DA_LOCALE = 0.1;
        public Regione default_region;
        public Provincia default_provincia;

        /// <summary>
        /// Created in a static initializer, so both JSON resources are read and the map is built
        /// before the type is first used.
        /// </summary>
        private static readonly Mappamondo instance = new Mappamondo();

        /// <summary>
        /// Keys compare by name, so regions that share a name share a single entry and a single
        /// province list.
        /// </summary>
        public Dictionary<Regione, List<Provincia>> italia;

        public static Mappamondo Instance
        {
            get { return instance; }
        }

        private Mappamondo()
        {
            italia = new Dictionary<Regione, List<Provincia>>();
            inizializzaMappamondo();

            if (italia != null)
            {
                default_region = regioneDaNome("Lazio");
                // Roma is looked up only when Lazio exists, because provinciaDaNome indexes the
                // dictionary and a null key would throw.
                default_provincia = default_region == null ? null : provinciaDaNome("Roma", default_region);
            }
        }
            

        /// <summary>
        /// Returns the first geocoded position whose latitude and longitude are both non-zero, so a
        /// result such as (0, 12.5) is skipped. When nothing qualifies or the geocoder throws, it
        /// returns (0, 0), which callers must treat as not found.
        /// </summary>
        public async Task<Geocoding.Position> getPosizioneDaIndirizzo(string indirizzo)
        {
            Geocoding.Geocoder geoCoder = new Geocoding.Geocoder();
            try
            {
                IEnumerable<Geocoding.Position> approximateLocations = await geoCoder.GetPositionsForAddressAsync(indirizzo);
                foreach (Geocoding.Position posizione in approximateLocations)
                {
                    if (posizione.Latitude != 0 && posizione.Longitude != 0)
                        return posizione;
                }
            }
            catch (Exception) { }

            return new Geocoding.Position(0, 0);
        }

        /// <summary>
        /// Matches the name against region names. When several regions match, the last one wins.
        /// With no match, the Location keeps the values set by its parameterless constructor.
        /// </summary>
        public Location getPosizioneCitta(string citta)
        {
            List<Regione> cities = italia.Keys.ToList();
            Location loc = new Location();
            foreach (Regione s in cities)
                if (s.nome.Equals(citta))
                {
                    loc.Latitude = s.latitudine;
                    loc.Longitude = s.longitudine;
                }
            return loc;
        }

        private List<Regione> caricaRegioni()
        {
            List<Regione> result = new List<Regione>();
            try
            {
                // Any failure, such as a missing resource or bad JSON, is swallowed and leaves an
                // empty list, so the map then has no regions.
                using (StreamReader sr = new StreamReader(typeof(Mappamondo).GetTypeInfo().Assembly.GetManifestResourceStream("Hangover.Mappamondo.regioni.json")))
                {
                    JsonReader reader = new JsonTextReader(sr);
                    JsonSerializer serializer = new JsonSerializer();
                    result = serializer.Deserialize<List<Regione>>(reader);
                }
            }
            catch (Exception) { }

            return result;
        }

        private List<Provincia> caricaProvincie()
        {
            List<Provincia> result = new List<Provincia>();
            try
            {
                // Same loading as caricaRegioni, but for comuni.json. On failure no provinces are
                // attached to any region.
                using (StreamReader sr = new StreamReader(typeof(Mappamondo).GetTypeInfo().Assembly.GetManifestResourceStream("Hangover.Mappamondo.comuni.json")))
                {
                    JsonReader reader = new JsonTextReader(sr);
                    JsonSerializer serializer = new JsonSerializer();
                    result = serializer.Deserialize<List<Provincia>>(reader);
                }
            }
            catch (Exception) { }

            return result;
        }

        /// <summary>
        /// Returns null when Lazio is absent, and also when Lazio exists but has no province named
        /// Roma.
        /// </summary>
        public Provincia getRoma() 
        {
            Regione regioneLazio = regioneDaNome("Lazio");
            if (regioneLazio == null)
                return null;


            return provinciaDaNome("Roma", regioneLazio);
        }

        /// <summary>
        /// Scans every province and keeps the nearest one in kilometres. Only a strictly smaller
        /// distance replaces the current pick, so ties keep the province met first. Returns null
        /// when no provinces are loaded.
        /// </summary>
        public Provincia getProvinciaVicina(Location l1)
        {
            List<Regione> regioni = italia.Keys.ToList();
            Provincia closest = null;
            foreach (Regione reg in regioni)
                foreach (var prov in italia[reg])
                    if (closest != null)
                    {
                        double closestDistance = Location.CalculateDistance(closest.getPosition, l1, DistanceUnits.Kilometers);
                        if (Location.CalculateDistance(prov.getPosition, l1, DistanceUnits.Kilometers) < closestDistance)
                            closest = prov;
                    }
                    else
                        closest = prov;

            return closest;
        }

        /// <summary>
        /// Every region key must exist before provinces are placed. A province whose id_regione
        /// matches no region id is dropped, and each province that is placed gets its regione set
        /// to its owner.
        /// </summary>
        private void inizializzaMappamondo()
        {
            List<Regione> acquiredRegioni = caricaRegioni();
            List<Provincia> acquiredProvince = caricaProvincie();

            foreach (Regione r in acquiredRegioni) {
                italia[r] = new List<Provincia>();
            }

            foreach (Provincia p in acquiredProvince)
            {
                foreach (Regione r in italia.Keys)
                {
                    if (r.id == p.id_regione)
                    {
                        p.regione = r;
                        italia[r].Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy, so callers can change it without touching the map. An unknown region
        /// throws KeyNotFoundException.
        /// </summary>
        public List<Provincia> ottieniProvinceDaRegione(Regione regione) => italia[regione].ToList();

        public List<Regione> getRegioni() => italia.Keys.ToList();

        /// <summary>
        /// The name comparison is exact and case-sensitive. Find returns null when no region
        /// matches.
        /// </summary>
        public Regione regioneDaNome(string nome) => getRegioni().Find(regione => regione.nome.Equals(nome));

        public Provincia provinciaDaNome(string nome, Regione regione) => italia[regione].Find(provincia => provincia.nome.Equals(nome));

        public List<string> getRegioniToString()
        {
            List<string> result = new List<string>();
            foreach (Regione r in getRegioni())
                result.Add(r.ToString());
            return result;
        }

        /// <summary>
        /// A null region gives an empty list, while a region that is not a key throws.
        /// </summary>
        public List<string> getCittaToString(Regione regione)
        {
            List<string> result = new List<string>();
            if (regione == null)
                return result;

            foreach (Provincia p in italia[regione])
                result.Add(p.ToString());
            return result;
        }

        public class Regione
        {
            public string nome { get; set; }
            public int id { get; set; }
            public double latitudine { get; set; }
            public double longitudine { get; set; }

            public Location getPosition => new Location(latitudine, longitudine);


            public override string ToString() => nome;

            /// <summary>
            /// Only names are compared, and id and coordinates are ignored. This matches
            /// GetHashCode, so dictionary lookups by key work by name.
            /// </summary>
            public override bool Equals(object obj)
            {
                Regione r = (Regione)obj;
                return r != null ? r.nome.Equals(nome) : false;
            }

            public override int GetHashCode()
            {
                return nome.GetHashCode();
            }
        }

        public class Provincia
        {
            /// <summary>
            /// Set to the owning region while the map is built.
            /// </summary>
            public Regione regione;

            public string id { get; set; }
            public string nome { get; set; }
            public double latitudine { get; set; }
            public double longitudine { get; set; }
            public int id_regione { get; set; }
            public string id_provincia { get; set; }

            public Location getPosition => new Location(latitudine, longitudine);

            public override string ToString() => nome;

            /// <summary>
            /// Provinces with the same name in different regions count as equal, since region and
            /// ids are ignored.
            /// </summary>
            public override bool Equals(object obj)
            {
                Provincia p = (Provincia)obj;
                return p != null ? nome.Equals(p.nome) : false;
            }

            public override int GetHashCode()
            {
                return nome.GetHashCode();
            }

        }
        
    }
}
