#!/usr/bin/env python3
"""Stand-in for the licence server: reads the POSTed JSON request (CERTCHECK or CERTREG) and
always refuses it with {"id": 0, "result": "false"}.

Usage: python3 stubs/licence.py [PORT]   (default 80, the port of _WCF_SERVER)
"""
import json
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        request = json.loads(self.rfile.read(int(self.headers['Content-Length'])))
        print(f'{request["header"]["cmd"]} refused', flush=True)
        body = json.dumps({'id': 0, 'result': 'false'}).encode()
        self.send_response(200)
        self.send_header('Content-Type', 'application/json')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


port = int(sys.argv[1]) if len(sys.argv) > 1 else 80
HTTPServer(('127.0.0.1', port), Handler).serve_forever()
