-- Stand-in for the Oracle server's own pieces that MariaDB (sql_mode=ORACLE) lacks: the yStock
-- login, views standing for its synonyms, to_date, and a stand-in body of
-- it.inv_transaction.spread_out_bac that records each posting in it.spread_out_log.
create user DB_USER identified by 'DB_PASSWORD';
grant all on DB_USER.* to DB_USER;
grant all on bcd.* to DB_USER;
grant all on it.* to DB_USER;

create view DB_USER.bcd_storage as select * from bcd.bcd_storage;
create view DB_USER.bcd_user as select * from bcd.bcd_user;
create view DB_USER.inv_store_work as select * from it.inv_store_work;

delimiter //
-- As in Oracle, hh is the 12-hour hour, and text that is no valid date for the mask (year 0
-- among it) is an error.
create function DB_USER.to_date(s varchar2, f varchar2) return date as
    d date;
begin
    d := str_to_date(s, replace(replace(replace(replace(replace(replace(replace(lower(f),
        'yyyy', '%Y'), 'mm', '%m'), 'dd', '%d'), 'hh24', '%H'), 'hh', '%h'), 'mi', '%i'), 'ss', '%s'));
    if s is not null and (d is null or year(d) = 0) then
        signal sqlstate '22008' set message_text = 'ORA-01861: literal does not match format string';
    end if;
    return d;
end;
//
create table it.spread_out_log (mfg_no varchar2(20), packing varchar2(10), employee_no varchar2(20), post_time date)
//
create package it.inv_transaction as
    procedure spread_out_bac(vmfg_no varchar2, vpacking varchar2, vemployee_no varchar2);
end;
//
create package body it.inv_transaction as
    procedure spread_out_bac(vmfg_no varchar2, vpacking varchar2, vemployee_no varchar2) as
    begin
        insert into it.spread_out_log values (vmfg_no, vpacking, vemployee_no, sysdate);
    end;
end;
//
delimiter ;
