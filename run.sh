#!/bin/bash
# bash run.sh test: build and run the tests; bash run.sh start: serve the app at http://127.0.0.1:8080/
set -e
cd "$(dirname "$0")"
pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
su postgres -c "psql -tAc \"select 1 from pg_roles where rolname = 'lms'\"" | grep -q 1 || su postgres -c "psql -c \"create role lms login password 'lms'\""
if ! su postgres -c "psql -tAc \"select 1 from pg_database where datname = 'lmsdb'\"" | grep -q 1
then
    su postgres -c "createdb -O lms lmsdb"
    PGPASSWORD=lms psql -q -h localhost -U lms -d lmsdb -f src/App_Data/lmsdb.sql
fi
if [ "$1" = test ]
then
    dotnet test tests
    exit
fi
dotnet build src
cat > /tmp/lms-nginx.conf <<CONF
daemon off;
pid /tmp/lms-nginx.pid;
error_log /tmp/lms-nginx.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        root $PWD/src;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
trap "kill $!" EXIT
nginx -c /tmp/lms-nginx.conf
