#!/usr/bin/env python3
"""Stand-in for the web: an HTTP proxy on 127.0.0.1 that answers each request sent to it from
www/<host>/<path> (index.html for a folder). 404 for a missing file, 502 for a host without a
folder. https (CONNECT) is answered over TLS with the certificate and key given as arguments.
Prints the port it listens on, then serves."""
import http.server
import mimetypes
import os
import ssl
import sys
import urllib.parse

WWW = os.path.join(os.path.dirname(os.path.abspath(__file__)), "www")
TLS = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
TLS.load_cert_chain(sys.argv[1], sys.argv[2])


class Proxy(http.server.BaseHTTPRequestHandler):
    host = ""

    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        host = url.hostname or self.host
        site = os.path.join(WWW, host)
        if not host or not os.path.isdir(site):
            return self.send_error(502)
        path = os.path.join(site, urllib.parse.unquote(url.path).lstrip("/"))
        if os.path.isdir(path):
            path = os.path.join(path, "index.html")
        if not os.path.isfile(path):
            return self.send_error(404)
        with open(path, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Type", mimetypes.guess_type(path)[0] or "application/octet-stream")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_CONNECT(self):
        self.host = self.path.rsplit(":", 1)[0]
        if not os.path.isdir(os.path.join(WWW, self.host)):
            return self.send_error(502)
        self.send_response(200)
        self.end_headers()
        with TLS.wrap_socket(self.connection, server_side=True) as tls:
            self.rfile, self.wfile = tls.makefile("rb"), tls.makefile("wb")
            self.handle_one_request()
            self.wfile.flush()

    def log_message(self, format, *args):
        pass


server = http.server.ThreadingHTTPServer(("127.0.0.1", 0), Proxy)
print(server.server_address[1], flush=True)
server.serve_forever()
