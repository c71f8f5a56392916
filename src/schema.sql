-- yStock 的表：bcd 与 it 两个 schema（未完成的任务实际日期为空）
create table bcd.bcd_storage (mfg_no varchar2(20), packing varchar2(10), location varchar2(10), statusflag varchar2(2),
    operate varchar2(20), flag varchar2(10), remark varchar2(50), operate_time date);
create table bcd.bcd_user (field_name varchar2(30), code_name varchar2(30), content varchar2(100), remark varchar2(50),
    user_flag varchar2(10));
create table it.bcd_code (code_name varchar2(2), content varchar2(50));
create table it.inv_store_work (mfg_no varchar2(20), packing varchar2(10), move_worker varchar2(20), out_worker varchar2(20),
    pre_move_date date, real_move_date date, pre_out_date date, real_out_date date, move_flag varchar2(1),
    out_flag varchar2(1), work_type varchar2(1), real_finish_date date);
create table it.des_out (mfg_no varchar2(20), packing varchar2(10), part_no varchar2(30), item varchar2(10),
    china_name varchar2(50), material varchar2(50), out_code varchar2(20), qty number, stock_date date);
create table it.code (field_name varchar2(30), content varchar2(50));

-- 状态名称
insert into it.bcd_code values ('0', '包装');
insert into it.bcd_code values ('2', '验收');
insert into it.bcd_code values ('3', '装车');
insert into it.bcd_code values ('4', '入库');
insert into it.bcd_code values ('6', '移库');
insert into it.bcd_code values ('8', '出库');
