using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Hangover.Abstract
{
    /// <summary>
    /// Base of every object stored as a node: it carries the node's ID and the shapes used to
    /// upload it.
    /// </summary>
    public abstract class abstract_Nodo
    {
        public class relationshipWrapper
        {
            public string code;
            public string message;

            public bool isSuccessFull()
            {
                return code == "200";
            }
        }

        public string ID { get; set; }

        public string url_immagine { get; set; }

        public string getImmagine => url_immagine;

        public void generaId()
        {
            ID = Guid.NewGuid().ToString("N");
        }

        public abstract string getPath();

        public abstract string getSerializedVersion();

        public abstract Dictionary<string, object> getUploadableVersion();

        /// <summary>
        /// Resolves the keys the node holds into full objects; a node without relations has
        /// nothing to resolve.
        /// </summary>
        public virtual Task<relationshipWrapper> getInformazioniFromNodiAsync()
        {
            return Task.FromResult(new relationshipWrapper() { code = "200", message = "ok." });
        }
    }
}
