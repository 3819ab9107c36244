#!/usr/bin/env bash
# Sobe o MariaDB local (servidor central do PDV) quando ainda não está no ar,
# cria o banco e o usuário dos padrões do ConfigManager.Config e carrega servidor.sql.
# Pode rodar de novo: só cria o que falta. Com --recriar apaga o banco antes (perde os dados).
set -e
cd "$(dirname "$0")"
BANCO=cynenia
USUARIO=quasaren
SENHA=1234

if ! mysqladmin ping --silent 2>/dev/null; then
    mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld 2>/dev/null || true
    (service mariadb start || service mysql start) >/dev/null 2>&1 || (mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 1 60); do mysqladmin ping --silent 2>/dev/null && break; sleep 1; done
fi
mysqladmin ping --silent

if [ "$1" = "--recriar" ]; then
    mysql -e "DROP DATABASE IF EXISTS $BANCO"
fi

# O MySql.Data 8.0.31 entra com mysql_native_password em 127.0.0.1.
mysql <<SQL
CREATE DATABASE IF NOT EXISTS $BANCO CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS '$USUARIO'@'localhost' IDENTIFIED VIA mysql_native_password USING PASSWORD('$SENHA');
CREATE USER IF NOT EXISTS '$USUARIO'@'127.0.0.1' IDENTIFIED VIA mysql_native_password USING PASSWORD('$SENHA');
GRANT ALL PRIVILEGES ON $BANCO.* TO '$USUARIO'@'localhost';
GRANT ALL PRIVILEGES ON $BANCO.* TO '$USUARIO'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL
mysql "$BANCO" < servidor.sql
