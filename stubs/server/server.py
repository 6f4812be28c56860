#!/usr/bin/env python3
"""Stand-in for the web: an HTTP proxy on 127.0.0.1 that answers each request sent to it from
www/<host>/<path> (index.html for a folder). 404 for a missing file, 502 for a host without a
folder; CONNECT is refused, so https fails fast. Prints the port it listens on, then serves."""
import http.server
import mimetypes
import os
import urllib.parse

WWW = os.path.join(os.path.dirname(os.path.abspath(__file__)), "www")


class Proxy(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        site = os.path.join(WWW, url.hostname or "")
        if not url.hostname or not os.path.isdir(site):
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
        self.send_error(403)

    def log_message(self, format, *args):
        pass


server = http.server.ThreadingHTTPServer(("127.0.0.1", 0), Proxy)
print(server.server_address[1], flush=True)
server.serve_forever()
