#!/usr/bin/env bash
# Starts the test servers on 127.0.0.1: pyftpdlib (FTP, port 2121) and an sshd of its own
# (SFTP, port 2222) with its own config and host key, a user with a password and keys.
# Everything lives under /tmp/cysavo-servers, which the tests read.
set -eu
DIR=/tmp/cysavo-servers
USER_NAME=cysavo
PASSWORD=cysavo-pass
mkdir -p "$DIR/ftp" "$DIR/ssh" /run/sshd

if ! pgrep -f "pyftpdlib -i 127.0.0.1 -p 2121" >/dev/null; then
	nohup /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p 2121 -w -d "$DIR/ftp" -u "$USER_NAME" -P "$PASSWORD" >"$DIR/ftp.log" 2>&1 &
fi

id "$USER_NAME" >/dev/null 2>&1 || useradd -m -s /bin/sh "$USER_NAME"
echo "$USER_NAME:$PASSWORD" | chpasswd
cd "$DIR/ssh"
[ -f host_key ] || ssh-keygen -q -t ed25519 -N "" -f host_key
[ -f other_host_key ] || ssh-keygen -q -t ed25519 -N "" -f other_host_key
[ -f id_ed25519 ] || ssh-keygen -q -t ed25519 -N "" -f id_ed25519
[ -f id_ed25519_pass ] || ssh-keygen -q -t ed25519 -N "key-pass" -f id_ed25519_pass
HOME_DIR=$(getent passwd "$USER_NAME" | cut -d: -f6)
mkdir -p "$HOME_DIR/.ssh"
cat id_ed25519.pub id_ed25519_pass.pub >"$HOME_DIR/.ssh/authorized_keys"
chown -R "$USER_NAME" "$HOME_DIR"
chmod 700 "$HOME_DIR/.ssh"
chmod 600 "$HOME_DIR/.ssh/authorized_keys"
cat >sshd_config <<CONF
Port 2222
ListenAddress 127.0.0.1
HostKey $DIR/ssh/host_key
PidFile $DIR/ssh/sshd.pid
UsePAM no
PasswordAuthentication yes
PubkeyAuthentication yes
AuthorizedKeysFile .ssh/authorized_keys
Subsystem sftp internal-sftp
CONF
if ! [ -f sshd.pid ] || ! kill -0 "$(cat sshd.pid)" 2>/dev/null; then
	/usr/sbin/sshd -f "$DIR/ssh/sshd_config" -E "$DIR/ssh/sshd.log"
fi
for i in $(seq 50); do
	(echo >/dev/tcp/127.0.0.1/2121) 2>/dev/null && (echo >/dev/tcp/127.0.0.1/2222) 2>/dev/null && exit 0
	sleep 0.2
done
echo "the test servers did not start" >&2
exit 1
