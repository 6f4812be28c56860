/*
 * Checks app rules by setting its static data directly and then reading either what the phone
 * shows or the resulting properties. Each test calls Start first, so the app and its properties
 * exist before any static is touched. The last test sends every web request through a local proxy
 * that answers with an empty body, then stops that proxy so the server becomes unreachable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

namespace Obvevik.Tests
{
    public class RuleTests : OnThePhone
    {
        [Fact]
        public void A_banner_with_only_a_blank_unit_served_loads_the_default_unit()
        {
            Start();
            // The only unit served is blank, so the banner is expected to fall back to the default
            // unit checked below.
            StaticData.AdUnits_List = new List<string> { " " };
            Do("open " + Site + "/html/lesson.html");
            Shows("AdView: ca-app-pub-0000000000000000/0000000000");
        }

        [Fact]
        public void A_new_main_page_shows_the_spinner_before_its_first_page_loads()
        {
            Start();
            var spinner = new MainPage().FindByName<ActivityIndicator>("progress");
            Assert.True(spinner.IsVisible && spinner.IsRunning);
        }

        [Fact]
        public void Set_url_adds_the_scheme_and_moves_the_last_page_to_the_new_site_but_not_to_the_excluded_domain()
        {
            Start();
            // This seeds a last page on another domain, so set_url should keep its path and move
            // it onto the new site.
            Application.Current.Properties["prideVia_last_domain"] = "http://old.example/html/lesson.html";
            StaticData.set_url("tutorials.mirror.example");
            Assert.Equal(Site, StaticData.App_Property.App_URL);
            Assert.Equal(Site + "/html/lesson.html", StaticData.App_Property.Full_URL);
            // For this domain the last page is dropped: Full_URL is the bare site, and
            // App_Contains holds the host without its scheme.
            StaticData.set_url("www.pridevia.com");
            Assert.Equal("http://www.pridevia.com", StaticData.App_Property.Full_URL);
            Assert.Equal("www.pridevia.com", StaticData.App_Property.App_Contains);
        }

        [Fact]
        public void The_site_list_falls_back_to_the_built_in_address_on_an_empty_answer_and_an_unreachable_server()
        {
            Start();
            var proxy = WebRequest.DefaultWebProxy;
            // Port 0 lets the system pick a free port, which is read back on the next lines.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Opens every https tunnel with the server stand-in's certificate and answers its request
            // with an empty body.
            var trusted = Environment.GetEnvironmentVariable("SSL_CERT_FILE");
            var certificate = X509Certificate2.CreateFromPemFile(trusted, Path.Combine(Path.GetDirectoryName(trusted), "key.pem"));
            Task.Run(async () =>
            {
                while (true)
                    using (var client = await listener.AcceptTcpClientAsync())
                    using (var tls = new SslStream(client.GetStream()))
                    {
                        // The CONNECT request arrives in plain text, and replying 200 makes the
                        // client start TLS inside the tunnel.
                        await client.GetStream().ReadAsync(new byte[4096]);
                        await client.GetStream().WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\n\r\n"));
                        await tls.AuthenticateAsServerAsync(certificate);
                        await tls.ReadAsync(new byte[4096]);
                        await tls.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                    }
            });
            try
            {
                WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
                StaticData.Call_Json_file();
                Shows("Firebase: Got_Json_Response Got_Urls=false, Selected_URL=http://pridevia.sample-host.example");
                // With the listener stopped, the next fetch cannot connect and falls back along a
                // different path.
                listener.Stop();
                StaticData.Call_Json_file();
                Shows("Firebase: github Got_Url=false, Selected_URL=http://pridevia.sample-host.example");
                Assert.Equal("http://pridevia.sample-host.example", StaticData.App_Property.Full_URL);
            }
            finally
            {
                // The proxy is process-wide, so restoring it keeps later tests off the closed
                // port.
                WebRequest.DefaultWebProxy = proxy;
            }
        }
    }
}
