/*
 * The four friendship states between two users that getStatoAmiciziaUtentiAsync can report.
 */
namespace Hangover.Enum
{
    public enum enum_statoAmicizia
    {
        nessuna,
        inviata,
        ricevuta,
        accettata
    }
}
