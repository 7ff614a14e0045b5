#!/usr/bin/env python3
"""A small SMTP listener on 127.0.0.1 that keeps every message it receives as an .eml file in a folder.
It stands in for the mail server the site's web.config names (Email:Server). Usage: smtp.py FOLDER PORT"""
import os
import socketserver
import sys
import time


class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        self.wfile.write(b'220 localhost SMTP\r\n')
        for line in self.rfile:
            verb = line[:4].upper()
            if verb == b'QUIT':
                self.wfile.write(b'221 Bye\r\n')
                return
            if verb != b'DATA':
                self.wfile.write(b'250 OK\r\n')
                continue
            self.wfile.write(b'354 End data with <CR><LF>.<CR><LF>\r\n')
            lines = []
            for line in self.rfile:
                if line.rstrip(b'\r\n') == b'.':
                    break
                lines.append(line[1:] if line.startswith(b'..') else line)
            name = os.path.join(sys.argv[1], '%.6f.eml' % time.time())
            with open(name + '.part', 'wb') as message:
                message.writelines(lines)
            os.rename(name + '.part', name)
            self.wfile.write(b'250 OK\r\n')


os.makedirs(sys.argv[1], exist_ok=True)
socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('127.0.0.1', int(sys.argv[2])), Handler).serve_forever()
