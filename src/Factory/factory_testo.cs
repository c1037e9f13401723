/*
 * Holds one shared instance of a class whose only method returns a fixed Italian text: a privacy
 * notice followed by the terms and conditions of use. Callers reach the instance through the
 * static Instance property and then call getTermini on it. The class keeps no mutable state, and
 * getTermini reads no fields. Calls can therefore happen in any order, from any caller, any number
 * of times, and always yield the same text.
 */
namespace Hangover.Factory
{
    //This class is a Singleton class 
    public class factory_testo
    {
        /// <summary>
        /// Set by a static field initializer, so the runtime creates the object once, during type
        /// initialization, before Instance is first read. Because the field is readonly, no later
        /// code can swap in another object, and every read of Instance sees this same reference.
        /// </summary>
        private static readonly factory_testo instance = new factory_testo();

        /// <summary>
        /// Hands back the field directly with no lazy creation or null check. None is needed,
        /// because the initializer has already run by the time this getter executes. Two calls such
        /// as Instance == Instance compare equal, since both return the one object built above.
        /// </summary>
        public static factory_testo Instance { get { return instance; } }



        /// <summary>
        /// Builds nothing at run time and touches no instance data, so the returned string is the
        /// same for every call and never null. Any caller that shows the terms, whether once or
        /// repeatedly, gets identical content. Changing what users see means editing the literals
        /// below.
        /// </summary>
        public string getTermini()
        {

            // Every operand of the + chain is a string literal, so the whole expression is a C#
            // constant expression; each call returns the same string with no concatenation work.
            // The pieces are joined exactly as written, with no separator inserted. For example,
            // "a) dell’origine dei dati personali;" followed by "b) delle finalità e modalità del
            // trattamento;" comes out as "...personali;b) delle...". The empty "" pieces add no
            // characters, and no piece holds a newline, so the result is one unbroken line. Any
            // paragraph layout must be produced by whoever displays it. The order of the pieces is
            // the order of the text: the privacy notice first, then the terms, ending with the
            // list of clauses the user approves.
            return "INFORMATIVA SULLA PRIVACY " +
"Ai sensi del D.Lgs.n.196 del 30 giugno 2003 (“Codice in materia di protezione dei dati personali”) e successive modificazioni il trattamento dei dati personali sarà improntato ai principi di correttezza, liceità e trasparenza e di tutela della riservatezza e dei diritti dell’utente del Sito Internet." +
"Ai sensi dell'articolo 13 del D.lgs. n.196/2003 ----- fornisce le seguenti informazioni:" +
"1. Finalità del trattamento cui sono destinati i dati " +
"Le finalità per le quali verrà richiesto di fornire i dati personali sono le seguenti:" +
"1. registrazione dei dati necessari alla gestione operativa e all’evasione dell’ordine di acquisto effettuato on line;" +
"2. realizzazione di comunicazioni commerciali, indagini di mercato, analisi statistiche, programmi a premi, rilevazioni del grado di soddisfazione della clientela." +
"I dati potranno quindi anche essere utilizzati per attività di marketing volte a contattare e fidelizzare i clienti in base alle specifiche preferenze di acquisto, anche mediante mezzi di marketing diretto quali locandine promozionali cartacee, e-mail, sms, mms." +
"" +
"" +
"2. Natura del conferimento dei dati e conseguenze di un eventuale rifiuto a rispondere" +
"Il conferimento dei dati, con riferimento alle finalità di cui al punto 1, ha natura obbligatoria ed un eventuale rifiuto comporta l’impossibilità per MileRen.SRLS di prendere in carico ed evadere l’ordine di acquisto." +
"Il conferimento dei dati di cui al punto 2 ha natura facoltativa e non preclude in nessun modo la conclusione della transazione di acquisto." +
"Il trattamento sarà effettuato con sistemi manuali ed automatizzati atti a memorizzare, gestire e trasmettere i dati stessi, con logiche strettamente correlate alle finalità stesse, sulla base dei dati in possesso di MileRen.SRLS e con l’impegno da parte dell’utente del Sito Internet di comunicare tempestivamente a MileRen.SRLS eventuali correzioni, integrazioni e/o aggiornamenti." +
"In ogni caso il trattamento avviene con logiche strettamente correlate alle finalità sopra indicate e, comunque, in modo da garantire la sicurezza e la riservatezza dei dati." +
"" +
"3. Ambito di comunicazione e diffusione dei dati" +
"Per entrambe le finalità indicate i dati, strettamente necessari a ciascuna tipologia di trattamento, potranno essere comunicati da MileRen.SRLS:" +
"- a tutti i soggetti cui la facoltà di accesso a tali dati è riconosciuta in forza di provvedimenti normativi;" +
"- ai collaboratori, dipendenti e fornitori di MileRen.SRLS, nell’ambito delle relative mansioni e/o di eventuali obblighi contrattuali con loro, inerenti i rapporti commerciali con gli interessati;" +
"- alle altre società del gruppo nazionali ed internazionali;" +
"- agli uffici postali, a spedizionieri e a corrieri per l’invio di documentazione e/o materiale;" +
"- a tutte quelle persone fisiche e/o giuridiche, pubbliche e/o private (studi di consulenza legale, amministrativa e fiscale, Camere di Commercio, Camere ed Uffici del Lavoro, ecc.), quando la comunicazione risulti necessaria o funzionale allo svolgimento della nostra attività e nei modi e per le finalità sopra illustrate;" +
"- istituti bancari per la gestione d’incassi e pagamenti derivanti dall’esecuzione dei contratti." +
"" +
"4. Estremi identificativi del titolare e del responsabile" +
"Titolare del trattamento è con sede legale in Via VIA ESEMPIO , n. 1 CAP 00100, Partita IVA 00000000000, Codice Fiscale e iscrizione al Registro delle Imprese di Roma n. 00000000000 , iscrizione al R.E.A.di Rom n.RM - 0000000 , nella persona del Legale Rappresentante." +
"" +
"5. Diritti di cui all’art. 7 del D.Lgs n. 196/2003" +
"In ogni momento l’Utente del Sito Internet potrà esercitare i diritti nei confronti del titolare del trattamento contattando MileRen.SRLS" +
"Si riporta di seguito uno stralcio del Decreto Legislativo 30 giugno 2003, n. 196 Codice in materia di protezione dei dati personali" +
"Art. 7 Diritto di accesso ai dati personali ed altri diritti" +
"1. L’interessato ha diritto di ottenere la conferma dell’esistenza o meno di dati personali che lo riguardano, anche se non ancora registrati, e la loro comunicazione in forma intelligibile." +
"2. L’interessato ha diritto di ottenere l’indicazione:" +
"a) dell’origine dei dati personali;" +
"b) delle finalità e modalità del trattamento;" +
"c) della logica applicata in caso di trattamento effettuato con l'ausilio di strumenti elettronici;" +
"d) degli estremi identificativi del titolare, dei responsabili e del rappresentante designato ai sensi dell’articolo 5, comma 2;" +
"e) dei soggetti o delle categorie di soggetti ai quali i dati personali possono essere comunicati o che possono venirne a conoscenza in qualità di rappresentante designato nel territorio dello Stato, di responsabili o incaricati." +
"3. L’interessato ha diritto di ottenere:" +
"a) l’aggiornamento, la rettificazione ovvero, quando vi ha interesse, l’integrazione dei dati;" +
"b) la cancellazione, la trasformazione in forma anonima o il blocco dei dati trattati in violazione di legge, compresi quelli di cui non è necessaria la conservazione in relazione agli scopi per i quali i dati sono stati raccolti o successivamente trattatic) l’attestazione che le operazioni di cui alle lettere a) e b) sono state portate a conoscenza, anche per quanto riguarda il loro contenuto, di coloro ai quali i dati sono stati comunicati o diffusi, eccettuato il caso in cui tale adempimento si rivela impossibile o comporta un impiego di mezzi manifestamente sproporzionato rispetto al diritto tutelato." +
"4. L’interessato ha diritto di opporsi, in tutto o in parte:" +
"a) per motivi legittimi al trattamento dei dati personali che lo riguardano, ancorché pertinenti allo scopo della raccolta;" +
"b) al trattamento di dati personali che lo riguardano a fini di invio di materiale pubblicitario o di vendita diretta o per il compimento di ricerche di mercato o di comunicazione commerciale. " +
" TERMINI E CONDIZIONI D'USO E DI UTILIZZO:" +
"Hangover è un Servizio di promozione e prenotazione eventi, social networking e condivisione di media, offerto da Mileren.S.R.L.Semplificata(di seguito “Mileren”) agli Utilizzatori." +
"L'utilizzo di qualsiasi servizio offerto da Sito e App (di seguito: “Servizio” o “Servizi”) attribuisce all’utilizzatore lo status di Utente. Utilizzando il Servizio, l'Utente dichiara di conoscere e accettare queste Condizioni Generali di utilizzo e l'Informativa Privacy dell'applicazione Hangover, anche ai sensi e per gli effetti degli articoli 1341 e 1342 c.c.." +
"Le presenti condizioni di utilizzo hanno portata generale e prevalgono su qualsivoglia altro accordo e/o pattuizione, a qualunque titolo ed in qualunque forma, tra Mileren e l'Utente." +
"Gli Utenti sono altresì soggetti a tutte le normative applicabili nell’ambito dell’utilizzo del Servizio." +
"Mileren.S.R.L.Semplificata ha sede legale in Via Esempio, n. 1, 00100 Roma, Italia, codice fiscale e numero di iscrizione al Registro delle imprese di Roma n. 00000000000, iscrizione al R.E.A.di Roma n.RM - 0000000, email: info @azienda.example, PEC pec @azienda.example." +
"Servizi offerti" +
"1.1 Hangover viene messo a disposizione da parte di Mileren tramite dispositivi abilitati alla navigazione Internet, come pc, tablets, smartphone (di seguito denominati “Dispositivi” o singolarmente il “Dispositivo”), in conformità con i presenti Termini e Condizioni di Utilizzo." +
"1.2 Il necessario accesso a internet non rientra tra i servizi del software.L’Utente è l’unico responsabile e sostiene i costi in relazione all’accesso a internet, ai requisiti tecnici, alla configurazione e alla funzionalità del Dispositivo per l’utilizzo dell’applicativo e l’aggiornamento del relativo software." +
"1.3 Hangover è un servizio di promozione e prenotazione eventi, social networking e condivisione di media disponibile per tutti gli Utenti che procedano a registrarsi alla relativa applicazione ('APP'). Il Servizio, inoltre, dà la possibilità di:" +
"-  scambiare messaggi con altri utenti della piattaforma 'APP';" +
"-   trovare locali ed eventi di interesse." +
"Ulteriori servizi aggiuntivi potranno essere disponibili nell'App all'interno di sezioni dedicate e secondo le condizioni di utilizzo ivi specificatFunzionalità App" +
"2.1 L’Utente non ha diritto ad una costante e ininterrotta funzionalità della App. Mileren, tuttavia, si impegna a raggiungere il massimo livello di disponibilità e ad eliminare eventuali disfunzionalità nel più breve tempo possibile." +
"2.2 Inoltre, Mileren ha diritto di sospendere temporaneamente in tutto o in parte i servizi messi a disposizione tramite l’App per ragioni tecniche, senza dover informare gli Utenti personalmente.Obbligazioni dell'Utente" +
"3.1 Prima dell’utilizzo della App, l'Utente deve registrarsi o deve essere registrato fornendo fedelmente i dati e le informazioni richiesti. L'Utente è sempre obbligato a inserire i propri dati personali in modo veritiero e completo seguendo le rispettive istruzioni, assicurandosi altresì che questi siano aggiornati." +
"3.2 Per registrarsi al Servizio, l'Utente deve fornire il proprio indirizzo e-mail e il proprio numero di telefono cellulare. Mileren concede l'uso del Servizio, a condizione che: (i) l'utilizzo del Servizio sia personale dell’Utente, non permettendo rivendite o altri addebiti per l'uso o l'accesso al Servizio, o qualunque altro uso incompatibile con le presenti condizioni; (ii) l'Utente rispetti le presenti condizioni di utilizzo" +
"3.3 L'Utente ha l'obbligo di utilizzare il Servizio nel rispetto della legge, dei regolamenti vigenti e delle presenti condizioni di Servizio.Qualsiasi uso difforme del Servizio configura inadempimento dell'Utente, con conseguente facoltà di Mileren di sospendere o non consentire l'accesso al Servizio.In particolare l'Utente, a titolo esemplificativo e non esaustivo, ha l'obbligo di:" +
"- non utilizzare il Servizio in modo o per scopi illeciti o per fini di lucro e tenere indenne Mileren da ogni conseguenza derivante da illecita fruizione propria o di altri;" +
"- attenersi ai criteri di buona fede e correttezza nell'uso e nella fruizione del Servizio;" +
"- non raccogliere, né diffondere in nessun modo senza autorizzazione, informazioni personali o sensibili di altri Utenti, compresi a titolo di esempio numeri di telefono, contatti, contenuti multimediali, ecc. dall'App, dai server o dalle trasmissioni tra questi (anche quando dovessero risultare accessibili per difetti tecnici);" +
"- non usare il Servizio per scopi di sollecitazione o spam commerciale;" +
"- non pubblicare falsità o dichiarazioni che potrebbero danneggiare Mileren o terze parti;" +
"- non pubblicare comunicazioni illegali, oscene, diffamatorie, calunniose, minacciose, offensive, razzialmente, etnicamente offensive, o che incoraggino comportamenti che possano essere considerati reato, dare luogo a responsabilità civile, violare la legge, o siano altrimenti inadeguate" +
"- non pubblicizzare o diffondere attività altrui;" +
"- non spacciarsi per un'altra persona;- non fornire attraverso le informazioni del proprio profilo informazioni personali false o di fantasia;" +
"- non inviare o archiviare materiale contenente virus informatici, worm, trojan o altri codici dannosi, file, script, agenti o programmi;" +
"- non interferire o interrompere l'integrità o la prestazione del Servizio o dei dati in esso contenuti;" +
"- non utilizzare o lanciare sistemi automatizzati(inclusi, a titolo esemplificativo ma non esaustivo, robot, spider o offline reader) che accedano al Servizio ed inviino più messaggi di richiesta ai server in un determinato periodo rispetto a quanto un umano potrebbe ragionevolmente produrre nello stesso periodo utilizzando un navigatore web standard o applicazione mobile(cioè non modificato) pubblicamente disponibile." +
"Mileren per tutelare gli Utenti e la qualità del Servizio impedirà, con qualsiasi mezzo e tecnica consentita, qualsiasi attività non autorizzata di strumenti che abbiano lo scopo di esplorare, penetrare, danneggiare o testare i server o servizi." +
"L'Utente si impegna a comunicare immediatamente a Mileren, attraverso i canali di comunicazione messi a disposizione, qualsiasi violazione degli obblighi sovraesposti o uso non autorizzato del Servizio." +
"3.4 L'Utente deve conservare il proprio nome utente e la password in un luogo sicuro e non può divulgarle né garantire a terzi l’accesso all’App. L’Utente è responsabile per la riservatezza e per la sicurezza dell’account. In caso di modifica del numero di telefono o dell'indirizzo e-mail, l'Utente è tenuto ad utilizzare le apposite funzionalità dell'APP per garantire la sicurezza dei propri dati dell'account. Mileren deve essere immediatamente informata in caso di uso non autorizzato dell’account da parte di terzi." +
"IV.Software" +
"4.1 Mileren si riserva tutti i diritti sull’App.L’App resa disponibile all'Utente non può essere copiata, modificata, decodificata, decompilata e/o distribuita.Contenuti" +
"5.1 La responsabilità per i contenuti pubblicati e trasmessi sul sito internet di Mileren o qualunque social network utilizzato da Mileren (a titolo esemplificativo e non esaustivo Twitter e Facebook), incombe sulla parte che pubblica tali contenuti.Detta parte si impegna a rispettare la legge conformemente alla miglior cura e attenzione.Mileren non è in alcun modo responsabile per i contenuti pubblicati da terzi" +
"5.2 Eventuale materiale protetto da copyright di terzi può essere utilizzato solo qualora l’Utente abbia acquisito dal titolare del diritto d’autore, i connessi diritti di utilizzazione, quindi solo con il permesso scritto del titolare del diritto e con l’obbligo di citare la fonte e l’esistenza del permesso.Il materiale fotografico, audio o video di terzi o riproducente il ritratto di terzi può essere utilizzato solo qualora l’Utente abbia acquisito il consenso dell’autore e del soggetto ritratto.In relazione alla disponibilità di tali diritti e consensi l’Utente si assume ogni responsabilità esonerando completamente Mileren da ogni responsabilità" +
"5.3 Qualora il contenuto pubblicato violi le clausole di cui sopra ed in ogni caso ove lo ritenga necessario Mileren ha il diritto di rimuovere il relativo contenuto immediatamente e senza preavviso.VI.Dati personali e di terzi" +
"6.1 I dati personali e i dettagli delle altre parti coinvolte, trasferiti o resi disponibili all'Utente tramite l’App, non possono né essere trattati dagli Utenti per scopi diversi dalla fornitura del relativo servizio, né trasmessi a terzi non autorizzati. Qualsiasi ulteriore atto di disposizione è soggetto al preventivo ed espresso consenso dell’altra parte coinvolta.VII.Proprietà intellettuale" +
"7.1 Il design del servizio Hangover, la grafica, le funzioni interattive e simili, i testi, i marchi commerciali e i loghi in esso contenuti ('Marchi') sono proprietà di Mileren ovvero alla stessa concessi in licenza d'uso. Alcune funzionalità possono essere oggetto di brevetto industriale. L'Utente s'impegna a non effettuare, direttamente o indirettamente, una delle seguenti attività: copiare, modificare, distribuire, creare opere derivate del codice sorgente, decodificare, disassemblare o tentare in altro modo di scoprire tale codice, vendere, trasferire, concedere in sublicenza o altrimenti trasferire qualsiasi diritto relativo all'App.I loghi concessi in licenza o il cui utilizzo sia in altro modo autorizzato sono di proprietà dei rispettivi titolari." +
"L'Utente s'impegna, inoltre, a non usare il Servizio diversamente da quanto espressamente previsto nelle presenti condizioni, incluso qualsiasi uso, copia o distribuzione delle informazioni inserite da terze parti, ottenute attraverso il Servizio, per finalità commerciali.VIII.Modifica o cessazione dei servizi8.1 Mileren si riserva in ogni momento il diritto di modificare il software, con modalità che siano ragionevoli per l’Utente, al fine di sviluppare ulteriormente il software stesso e di migliorarne la qualità." +
"8.2 Entrambe le parti possono recedere con efficacia immediata dal presente contratto, avente ad oggetto il trasferimento e la concessione dei diritti di utilizzo sull’App, in qualsiasi momento e senza necessità di specificare il motivo, tramite comunicazione scritta (anche tramite e-mail e notifica push). Per il recesso dell’Utente è sufficiente la disinstallazione del software della App dal proprio Dispositivo." +
"" +
"IX  Responsabilità" +
"9.1 Mileren non si assume alcuna responsabilità nei confronti degli Utenti e di ogni altro soggetto terzo per l’uso dei propri servizi e delle proprie apps da parte degli Utenti." +
"9.2 Qualora una violazione di legge dovesse essere attribuibile all'Utente, Mileren sarà tenuta indenne dall’Utente stesso da ogni responsabilità nei confronti di terzi, nonché dalla corresponsione delle spese per la necessaria assistenza legale. Parimenti, l'Utente è obbligato a risarcire i danni arrecati a Mileren da proprie violazioni colpose." +
"9.3 Qualora terzi vantino diritti risarcitori nei confronti di Mileren a causa di violazioni di legge, l'Utente si impegna a fornire a Mileren informazioni complete e dettagliate, nella misura in cui ciò sia necessario per la verifica e la propria tutela" +
"9.4 L’utente dichiara di avere piena capacità di agire in base alle presenti Condizioni Generali. Mileren non potrà in alcun caso essere tenuta a verificare la capacità di agire degli Utenti. Nel caso in cui una persona non avente la necessaria capacità di agire operi nell’App, ferma restando la responsabilità del soggetto sullo stesso responsabile per legge, per tale Ordine e il relativo pagamento, Mileren, ove ne abbia avuto conoscenza, potrà interdirne l’accesso." +
"X.Disposizioni finali - miscellanea" +
"10.1    Non si applicano accordi diversi dai presenti Termini e Condizioni di Utilizzo. Qualora una disposizione di questi Termini e Condizioni di Utilizzo risulti o diventi nulla o inapplicabile in tutto o in parte o contenga lacune, la validità delle restanti disposizioni resta inalterata.In luogo delle disposizioni invalide e al fine di colmare eventuali lacune, si applicano le disposizioni che più si avvicinano alle finalità economiche dei presenti Termini e Condizioni di Utilizzo." +
"10.2    Il foro competente in via esclusiva per tutte le controversie derivanti da o in connessione con i presenti Termini e Condizioni di Utilizzo è il Tribunale di Roma." +
"10.3    Ai rapporti contrattuali si applicherà la Legge Italiana." +
"10.4    La relazione contrattuale tra l’utente e Mileren ha effetto dalla data di accettazione dei Termini e Condizioni da parte dell’utente e si considera idoneo a produrre effetti per un periodo di tempo indeterminato." +
"10.5    Mileren si riserva inoltre il diritto di modificare i presenti Termini e Condizioni di Utilizzo qualora sia opportuno per l’Utente o per esigenze tecniche, economiche e organizzative o a seguito di modifiche alle leggi ed ai regolamenti applicabili ai presenti Termini e Condizioni di Utilizzo." +
"In tal caso, l'Utente ha il diritto di recedere dai presenti Termini e Condizioni di Utilizzo. Qualora l’Utente non eserciti il proprio diritto di recesso entro quattordici giorni da quando sia venuto a conoscenza delle modifiche, queste si considerano accettate. Mileren si riserva in ogni caso il diritto di modificare in ogni tempo i presenti Termini e Condizioni di Utilizzo, nonché le caratteristiche dei Servizi, tramite avvisi generali agli Utenti pubblicati sul Sito. Ogni Utente è tenuto a verificare periodicamente queste condizioni per accertarsi di eventuali modifiche intervenute successivamente all’ultima consultazione del sito. In ogni caso l’utilizzo del sito e dei suoi servizi comporta l’accettazione dei cambiamenti nel frattempo intervenuti. Gli Utenti si impegnano a stampare su carta o su un adeguato supporto duraturo e a conservare le Condizioni Generali e tutte le successive modifiche che venissero ad esse in seguito apportaQualora l’Utente sia qualificabile come consumatore, esso ha diritto di recedere dalla relazione contrattuale con Mileren senza specificarne il motivo entro il termine di quattordici giorni dal giorno della accettazione dei presenti Termini e Condizioni." +
"Tale diritto di recesso deve essere esercitato mediante l’invio di una comunicazione scritta a mezzo raccomandata a/r al seguente indirizzo: Via Esempio, n. 1, 00100 Roma (RM). Con la ricezione da parte di Mileren della predetta comunicazione, le parti sono sciolte dalle rispettive obbligazioni derivanti dal contratto. Il diritto di recesso non può essere esercitato nei confronti delle prestazioni già eseguite da parte di Mileren." +
"Fatte salve le previsioni del precedente paragrafo, entrambe le parti possono recedere dal presente contratto, con preavviso di 14 giorni, mediante l’invio di una comunicazione scritta a mezzo lettera raccomandata con avviso di ricevimento oppure mediante l’invio di una comunicazione scritta mediante e-mail." +
"Il diritto di recesso non può essere esercitato nei confronti delle prestazioni già eseguite da parte di Mileren." +
"Dalla data di efficacia del recesso del Contratto, Mileren potrà:" +
"bloccare l’accesso da parte dell’utente all’App o alla propria area personale e disattivarla;" +
"disattivare qualsiasi eventuale collegamento all’area personale dell’Utente;" +
"interrompere qualsiasi servizio fornito da parte di Mileren all’Utente." +
"10.6    Il Mileren si riserva il diritto di interdire l'accesso a Sito e App, in via permanente o anche temporanea, a sua sola ed esclusiva discrezione. Gli Utenti destinatari del provvedimento di esclusione saranno informati di tale decisione e non potranno successivamente tentare di accedere sotto diverso nome o a mezzo di altri Utenti." +
"10.7    Le presenti condizioni di Servizio ed i conseguenti diritti e licenze, non possono essere trasferiti o ceduti dall'Utente, ma possono essere ceduti solamente da Mileren senza restrizioni.Nel caso in cui l'APP sia venduta o ceduta a qualsiasi titolo a soggetto terzo, Mileren si riserva il diritto di trasferire o cedere le informazioni eventualmente raccolte come parte di tale vendita o altro cambiamento di controllo." +
"10.7    Le presenti condizioni di Servizio insieme alla Informativa sulla Privacy costituiscono l'accordo tra l'Utente e Mileren riguardo il Servizio.XI  Privacy" +
"11.1    Ai sensidella leggerecante disposizionia tuteladelle personee deglialtri soggetti rispetto altrattamento deidati personali, i datiforniti dalCliente potrannoessere trattati, direttamente oanche attraversoterzi, oltre cheper ottemperareagli obblighiprevisti dallalegge, da unregolamento odalla normativacomunitaria edin particolare perdare integraleesecuzione atutti gliobblighi contrattuali. Il trattamentodei datipersonali delCliente avverràusando supporticartacei oinformatici e/o telematicianche adoperadi terziper iquali laconoscenza deiSuoi datipersonali risultinecessaria ocomunque funzionaleallo svolgimentodell'attività di Mileren; in ogni caso il trattamento avverrà con modalità idonee a garantirne la sicurezza e la riservatezzaIl Titolaredel trattamentodei datipersonali èil legalerappresentante protempore diMileren." +
"In relazioneal trattamentodei propridati personali, il Clientepotrà esercitarei dirittiprevisti dallalegge." +
"" +
"L’informativa completaè presentesul Sito https://www.azienda.example" +
"" +
"L’Utente, ai sensi degli articoli 1341 e 1342 c.c., dopo aver esaminato i presenti Termini e Condizioni Generali di Utilizzo, dichiara di accettare integralmente e approvare singolarmente e specificamente le clausole riportate agli articoli: 2, 3, 4, 5, 6, 7, 8, 9, 10, 11";



        }
    }
}
