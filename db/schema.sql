-- The company database's tables (PostgreSQL in place of the ERP's SQL Server database).
-- Identifiers are quoted, in the exact case of the DataSet's column names. The first column is the key.

CREATE TABLE "WorkCenter" ("Code" text PRIMARY KEY, "Name" text, "IsActive" text, "FeatureCode" text);
CREATE TABLE "ResourceAllocation" ("Code" text PRIMARY KEY, "ProductionOrderOperationID" text, "WorkCenterCode" text,
    "DateFrom" date, "TimeFrom" integer, "DateTo" date, "TimeTo" integer);
CREATE TABLE "ProductionOrders" ("DocEntry" integer PRIMARY KEY, "ItemCode" text, "PlannedQuantity" numeric);
CREATE TABLE "ProductionOrders_Lines" ("DocEntry" integer, "LineNum" integer, "BxID" text, "LineType" text, "ItemCode" text,
    "ProductionOrderOperationID" text, "PlannedQuantity" numeric, PRIMARY KEY ("DocEntry", "LineNum"));
CREATE TABLE "ProductionOrderOperation" ("Code" text PRIMARY KEY, "DocEntry" integer, "OperationCode" text,
    "SetupTime" numeric, "TeardownTime" numeric);
CREATE TABLE "ProductionOrderOperationResourceRequirements" ("ProductionOrderOperationID" text, "LineNum" integer,
    "ResourceType" integer, "Feature" text, PRIMARY KEY ("ProductionOrderOperationID", "LineNum"));
CREATE TABLE "ProductionOrderOperationParameters" ("ProductionOrderOperationID" text, "LineNum" integer,
    "ParameterTypeCode" text, "PostingCode" integer, "QualityAssurance" boolean, PRIMARY KEY ("ProductionOrderOperationID", "LineNum"));
CREATE TABLE "ManufacturingOperation" ("Code" text PRIMARY KEY, "Name" text, "IsActive" text);
CREATE TABLE "ManufacturingOperationParameters" ("OperationCode" text, "LineNum" integer, "ParameterTypeCode" text,
    "QualityAssurance" boolean, PRIMARY KEY ("OperationCode", "LineNum"));
CREATE TABLE "OperationParameterTypes" ("Code" text PRIMARY KEY, "Name" text, "ValueList" text);
CREATE TABLE "Employees" ("EmployeeID" integer PRIMARY KEY, "FirstName" text, "LastName" text);
CREATE TABLE "Items" ("ItemCode" text PRIMARY KEY, "ItemName" text);
CREATE TABLE "BatchNumbers" ("ItemCode" text, "BatchNumber" text);
CREATE TABLE "SerialNumbers" ("ItemCode" text, "SerialNumber" text);
CREATE TABLE "PDCBooking" ("Code" text PRIMARY KEY, "PostingCode" integer, "EmployeeID" integer, "WorkCenterCode" text,
    "ProductionOrderOperationID" text, "ResourceAllocationCode" text, "DocEntry" integer, "PostingDate" timestamp, "Processed" text);
CREATE TABLE "PDCSerialBatch" ("BookingCode" text, "ItemCode" text, "BatchNumber" text, "SerialNumber" text,
    "Quantity" numeric, "IsProduct" boolean);
CREATE TABLE "PDCMaterialQuantities" ("BookingCode" text, "LineNum" integer, "ItemCode" text, "Quantity" numeric);
CREATE TABLE "PDCProductQuantities" ("BookingCode" text, "LineNum" integer, "ItemCode" text, "Quantity" numeric);
CREATE TABLE "PDCOperationParameters" ("BookingCode" text, "ParameterTypeCode" text, "Value" text);
CREATE TABLE "QualityAssuranceJournalHead" ("Code" text PRIMARY KEY, "ProductionOrderOperationID" text, "EmployeeID" integer,
    "Date" timestamp);
CREATE TABLE "QualityAssuranceJournal" ("Code" text PRIMARY KEY, "HeadCode" text, "ProductionOrderOperationID" text,
    "ParameterTypeCode" text, "Value" text);
CREATE TABLE "QueryCategories" ("ID" serial PRIMARY KEY, "Name" text);
CREATE TABLE "UserQueries" ("Name" text, "CategoryID" integer, "SQL" text);
