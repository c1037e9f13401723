/*
 * Holds an owner's display and payment data. The nested wrapperProprietario copies the stored
 * fields into a Proprietario and takes the ID from the stored key.
 */
using Newtonsoft.Json;

namespace Hangover.Model
{
    public class Proprietario
    {
        public class wrapperProprietario
        {
            public string Nome;
            public string Cognome;
            public string ImmagineProfilo;
            public string cellulare;
            public string IDPagamenti;

            public Proprietario generaOggetto(string IDProprietario)
            {
                // Every field comes from the stored data, so a missing stored Nome or Cognome
                // replaces the constructor defaults.
                return new Proprietario() {
                    Nome = this.Nome,
                    Cognome = this.Cognome,
                    ImmagineProfilo = this.ImmagineProfilo,
                    cellulare = this.cellulare,
                    IDPagamenti = this.IDPagamenti,
                    ID = IDProprietario
                };
            }
        }
        
        [JsonProperty("Nome")]
        public string Nome { get; set; }
        [JsonProperty("Cognome")]
        public string Cognome { get; set; }
        /// <summary>
        /// Joins the first and last name with one space, so a new instance gives "Nome Cognome"
        /// from the constructor defaults.
        /// </summary>
        public string NomeCompleto
        {
            get
            {
                return this.Nome + " " + this.Cognome;
            }
        }

        [JsonProperty("ImmagineProfilo")]
        public string ImmagineProfilo { get; set; }

        /// <summary>
        /// Serialized under the key "Cellulare", while the property name is lowercase.
        /// </summary>
        [JsonProperty("Cellulare")]
        public string cellulare { get; set; }

        [JsonProperty("ID")]
        public string ID { get; set; }

        [JsonProperty("IDPagamenti")]
        public string IDPagamenti { get; set; }

        public Proprietario()
        {
            this.Nome = "Nome";
            this.Cognome = "Cognome";
        }
    }
}
