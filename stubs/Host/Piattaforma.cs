// Phone stand-in: the platform part Xamarin.Forms needs from the phone (main thread, timers, font
// sizes, screen, ticker, system resources). No renderer runs: the screen is printed as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
	// The phone's main thread: one thread running posted work in order. Async continuations of the
	// app come back here; async void handlers still running are counted.
	class FiloPrincipale : SynchronizationContext
	{
		readonly BlockingCollection<(SendOrPostCallback, object)> coda = new BlockingCollection<(SendOrPostCallback, object)>();
		readonly Thread filo;
		int inCorso, inEsecuzione;
		long ultimo = Environment.TickCount64;
		public readonly List<Exception> Errori = new List<Exception>();
		public Action<Exception> Errore;

		public FiloPrincipale()
		{
			filo = new Thread(Ciclo) { IsBackground = true, Name = "principale" };
			filo.Start();
		}

		public bool SulFilo => Thread.CurrentThread == filo;

		// Async void handlers started and not yet finished.
		public int InCorso => Volatile.Read(ref inCorso);

		// No work queued or running for at least ms milliseconds.
		public bool Fermo(int ms) => coda.Count == 0 && Volatile.Read(ref inEsecuzione) == 0 && Environment.TickCount64 - Interlocked.Read(ref ultimo) >= ms;

		void Ciclo()
		{
			SetSynchronizationContext(this);
			foreach (var (d, s) in coda.GetConsumingEnumerable())
			{
				Volatile.Write(ref inEsecuzione, 1);
				try { d(s); }
				catch (Exception e) { lock (Errori) Errori.Add(e); Errore?.Invoke(e); }
				Interlocked.Exchange(ref ultimo, Environment.TickCount64);
				Volatile.Write(ref inEsecuzione, 0);
			}
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			Interlocked.Exchange(ref ultimo, Environment.TickCount64);
			// After Dispose the phone is off: late timers and callbacks are dropped.
			try { coda.Add((d, state)); } catch (InvalidOperationException) { }
		}

		public override void Send(SendOrPostCallback d, object state) => Invoca(() => { d(state); return 0; });

		public T Invoca<T>(Func<T> f)
		{
			if (SulFilo)
				return f();
			var fatto = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
			Post(_ => { try { fatto.SetResult(f()); } catch (Exception e) { fatto.SetException(e); } }, null);
			return fatto.Task.GetAwaiter().GetResult();
		}

		public override void OperationStarted() => Interlocked.Increment(ref inCorso);

		public override void OperationCompleted() => Interlocked.Decrement(ref inCorso);

		public override SynchronizationContext CreateCopy() => this;

		public void Ferma() => coda.CompleteAdding();
	}

	class Servizi : IPlatformServices
	{
		readonly Telefono telefono;
		static readonly HttpClient http = new HttpClient();

		public Servizi(Telefono telefono) { this.telefono = telefono; }

		public bool IsInvokeRequired => !telefono.filo.SulFilo;

		/// <summary>
		/// The theme is always Light here, whereas on a device Xamarin.Forms reports the system's
		/// light or dark setting.
		/// </summary>
		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public string RuntimePlatform => Device.Android;

		public void BeginInvokeOnMainThread(Action action) => telefono.filo.Post(_ => action(), null);

		public Ticker CreateTicker() => new TickerFermo();

		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

		public string GetHash(string input) => GetMD5Hash(input);

		public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Caption: return 12;
				case NamedSize.Title: return 24;
				case NamedSize.Header: return 96;
				default: return 16;
			}
		}

		/// <summary>
		/// Every name gives Color.Default in this stub, whereas the Android platform looks the name
		/// up among the system colors.
		/// </summary>
		public Color GetNamedColor(string name) => Color.Default;

		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

		public IIsolatedStorageFile GetUserStoreForApplication() => new Archivio();

		/// <summary>
		/// Only records and prints the URI; no browser, dialer or other app is launched, as it
		/// would be on a device.
		/// </summary>
		public void OpenUriAction(Uri uri) => telefono.Apri(uri.ToString());

		// Running timers are kept here, or the garbage collector could drop them.
		static readonly HashSet<Timer> timer = new HashSet<Timer>();

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer t = null;
			t = new Timer(_ => telefono.filo.Post(__ =>
			{
				if (callback())
					t.Change(interval, Timeout.InfiniteTimeSpan);
				else
					lock (timer)
						timer.Remove(t);
			}, null));
			lock (timer)
				timer.Add(t);
			t.Change(interval, Timeout.InfiniteTimeSpan);
		}

		/// <summary>
		/// Only prints a line and the app keeps running, whereas on a device the activity finishes.
		/// </summary>
		public void QuitApplication() => telefono.uscita.WriteLine("[chiude l'app]");

		// Rough text size: 8 dp a character at the default font, 20 dp a line, wrapped to the width.
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			string testo = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? "";
			double larghezza = Math.Max(40, testo.Length * 8);
			int righe = 1;
			if (!double.IsInfinity(widthConstraint) && widthConstraint > 0 && larghezza > widthConstraint)
			{
				righe = (int)Math.Ceiling(larghezza / widthConstraint);
				larghezza = widthConstraint;
			}
			double altezza = righe * 20 + (view is Label ? 0 : 20);
			return new SizeRequest(new Size(larghezza, altezza));
		}
	}

	// Animations finish at once.
	class TickerFermo : Ticker
	{
		public override bool SystemEnabled => false;

		protected override void EnableTimer() { }

		protected override void DisableTimer() { }
	}

	class InfoSchermo : DeviceInfo
	{
		public override Size PixelScreenSize => new Size(1080, 1920);

		public override Size ScaledScreenSize => new Size(Telefono.Larghezza, Telefono.Altezza);

		public override double ScalingFactor => 3;
	}

	public class RisorseDiSistema : ISystemResourcesProvider
	{
		/// <summary>
		/// An empty dictionary, so the built-in device styles are absent here, unlike on a phone,
		/// where the platform fills them in.
		/// </summary>
		public IResourceDictionary GetSystemResources() => new ResourceDictionary();
	}

	// The app's own storage, where Xamarin.Forms caches the images it loads from a URL.
	class Archivio : IIsolatedStorageFile
	{
		readonly string radice = Directory.CreateTempSubdirectory("hangover-archivio").FullName;

		string Percorso(string path) => Path.Combine(radice, path);

		public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Percorso(path)));

		public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Percorso(path)));

		public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Percorso(path)));

		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Percorso(path))));

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.None);

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Percorso(path), mode, access, share));
	}
}
