#!/usr/bin/env python3
"""Stand-in for the POS: sends one JSON order file to the board over TCP, as the POS does.

Usage: python3 stubs/pos.py HOST PORT FILE   (e.g. 127.0.0.1 5400 stubs/order.json)
"""
import socket
import sys

host, port, path = sys.argv[1], int(sys.argv[2]), sys.argv[3]
with open(path, 'rb') as f:
    data = f.read()
with socket.create_connection((host, port), timeout=5) as s:
    s.sendall(data)
print(f'sent {len(data)} bytes to {host}:{port}')
