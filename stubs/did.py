#!/usr/bin/env python3
"""Stand-in for the DID (the customer call display): listens on a port and prints each message
that the board sends it.

Usage: python3 stubs/did.py [PORT]   (default 5401; set DID_PORT in config.xml to it)
"""
import socketserver
import sys


class Handler(socketserver.BaseRequestHandler):
    def handle(self):
        while True:
            data = self.request.recv(65536)
            if not data:
                return
            print(f'[{self.client_address[0]}:{self.client_address[1]}] {data.decode("utf-8", "replace")}', flush=True)


port = int(sys.argv[1]) if len(sys.argv) > 1 else 5401
socketserver.ThreadingTCPServer.allow_reuse_address = True
with socketserver.ThreadingTCPServer(('127.0.0.1', port), Handler) as server:
    print(f'DID stand-in listening on 127.0.0.1:{port}', flush=True)
    server.serve_forever()
